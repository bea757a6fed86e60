/*
 * Localizes a TextMeshPro text on the parent dashboard. Awake records the text's font style,
 * registers with TranslationManager, makes sure the object has a TranslationKeyInInspectorDump and
 * translates at once; OnDestroy unregisters. Translate drops italics for a zh_CN parent language
 * and, for any localization language other than en_US, has the dump replace field values, passing
 * true while the dashboard is not yet localized.
 */
using UnityEngine;
using TMPro;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;

public class TextToTranslate_ParentDashboard : TextToTranslate 
{
    [SerializeField]
    [TranslationKeyIsValueInInspector( "Parent Dashboard", null, true )]
    private TextMeshProUGUI text;

    /// <summary>
    /// Captured once in Awake, so the italic handling always starts from this style instead of the
    /// last one applied.
    /// </summary>
    private FontStyles m_originalStyle;

	#region LF2 Related Methods

	protected override void OnDestroy()
	{
		if (TranslationManager.instance != null)
		{
			TranslationManager.instance.RemoveObserver_parent_dashboard (this);
		}
	}//end OnDestroy


	protected override void Awake()
	{
        if( text != null )
        {
            m_originalStyle = text.fontStyle;
        }

        if( TranslationManager.instance != null )
		{
			TranslationManager.instance.AddObserver_parent_dashboard( this );
		}

		m_dump = gameObject.GetComponent<TranslationKeyInInspectorDump>();

		if( m_dump == null )
		{
			// Only a newly added dump builds its key dump here; an existing one is reused as is.
			m_dump = gameObject.AddComponent<TranslationKeyInInspectorDump>();
            m_dump.MakeLocalizationKeyInInspectorDump();
		}

		Translate();
	}//end Awake

    public void SetTextObject( TextMeshProUGUI p_text )
    {
        // m_originalStyle is not re-read, so it still holds the style captured in Awake.
        text = p_text;
    }

    private void RemoveFlipItalic()
    {
        if( text == null )
        {
            return;
        }

        if( MarketAndLanguage.GetParentLanguage() == Language.zh_CN )
        {
            // Clears just the italic flag; Bold | Italic becomes Bold.
            text.fontStyle = m_originalStyle & ~FontStyles.Italic;
        }
        else
        {
            text.fontStyle = m_originalStyle;
        }
    }

    public override void Translate()
    {
        RemoveFlipItalic();

        // With en_US or no dump only the style handling applies.
        if( MarketAndLanguage.GetLocalizationLanguage() != Language.en_US && m_dump != null )
        {
			if (!TranslationManager.instance.isLocalized_parent_dashboard)
			{
				m_dump.ReplaceFieldValueToLocalizationKeys( true );
			}
			else
			{
                m_dump.ReplaceFieldValueToLocalizationKeys(false);
            }
        }
    }//end Translate


    public override void TranslateBack()
    {
		Translate ();
    }//end TranslateBack

    public override void RefreshDumpKeyAndTranslate()
    {
        RemoveFlipItalic();

        if ( MarketAndLanguage.GetLocalizationLanguage() != Language.en_US && m_dump != null)
        {
            // Unlike Translate, the key dump is rebuilt before values are replaced.
            m_dump.MakeLocalizationKeyInInspectorDump();
			if (!TranslationManager.instance.isLocalized_parent_dashboard)
			{
				m_dump.ReplaceFieldValueToLocalizationKeys( true );
			}
			else
			{
                m_dump.ReplaceFieldValueToLocalizationKeys(false);
            }
        }
    }//end RefreshDumpKeyAndTranslate

    #endregion

}//end TextToTranslate_ParentDashboard
