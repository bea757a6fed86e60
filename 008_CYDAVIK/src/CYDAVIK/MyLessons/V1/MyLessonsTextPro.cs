using UnityEngine;
using UnityEngine.UI;
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
	public class MyLessonsTextPro : MonoBehaviour, IText
	{
		float			preferredHeight;
		TextMeshProUGUI	_tmpro;
    TextToTranslate_MyLessons textToTranslate;
		TextMeshProUGUI TMPro
		{
			get
			{
				if ( null == _tmpro )
				{
					_tmpro			= GetComponent<TextMeshProUGUI>();
					preferredHeight	= _tmpro.preferredHeight;
				}

				return _tmpro;
			}
		}

		public string Text
		{
			get
			{
				return null != TMPro ? TMPro.text : null;
			}
			set
			{
				if ( null != TMPro )
				{
					TMPro.text	= value;

					if ( TMPro.maxVisibleLines < 99999 )
					{
						TMPro.ForceMeshUpdate();
						float	h	= TMPro.preferredHeight;
						float	d	= h / preferredHeight;

						d = Mathf.Min( d, TMPro.maxVisibleLines );

						Vector2 sd	= TMPro.GetComponent<RectTransform>().sizeDelta;
	
						TMPro.GetComponent<RectTransform>().sizeDelta	= new Vector2( sd.x, preferredHeight * d );
					}
				}
			}
		}

		public Color Color 
		{
			get
			{
				return this.TMPro.color;
			}
			set
			{
				this.TMPro.color = value;
			}
		}

		void Awake()
		{
			textToTranslate = GetComponent<TextToTranslate_MyLessons>();
		}

		public void MaxLines( int lines )
		{
#if UNITY_EDITOR || DEVELOPMENT_BUILD
			if ( null == TMPro ) Debug.LogErrorFormat( "ERROR: Missing TMPro object on text field with gameobject name '{0}' lines request '{1}'", name, lines );
#endif
			TMPro.maxVisibleLines = lines;
		}

    public void RefreshDumpKeyAndTranslate()
    {
      if (null != textToTranslate)
      {
        textToTranslate.RefreshDumpKeyAndTranslate();
      }
    }
  }
}
