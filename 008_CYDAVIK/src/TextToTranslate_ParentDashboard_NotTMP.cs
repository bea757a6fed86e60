/*
 * Same localization flow as the TextMeshPro version, for a legacy UI Text and without any font
 * style handling: Awake registers with TranslationManager, ensures a key dump component and
 * translates, OnDestroy unregisters, and TranslateBack repeats Translate.
 */
using UnityEngine;
using TMPro;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;

public class TextToTranslate_ParentDashboard_NotTMP : TextToTranslate 
{
    [SerializeField]
    [TranslationKeyIsValueInInspector( "Parent Dashboard", null, true )]
    private UnityEngine.UI.Text text;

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

    public override void Translate()
    {
        // With en_US or no dump the text is left unchanged.
        if( MarketAndLanguage.GetLocalizationLanguage() != Language.en_US && m_dump != null )
        {
			// The flag passed to the dump is the negation of the manager's localized state.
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
        if ( MarketAndLanguage.GetLocalizationLanguage() != Language.en_US && m_dump != null)
        {
            // The key dump is rebuilt before values are replaced, unlike Translate.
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

}//end TextToTranslate_ParentDashboard_NotTMP
