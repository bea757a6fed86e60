/**
 * ITranslator.cs
 * 
 * Interface of the TranslateText Monobehavior, can be used to create your 
 * own Translate methods for Objects without Text Labels.
 */
public interface ITranslator
{

    /**
     * Translation method, filling value from key in LocalizedDictionary.
     */
    void Translate();

    /**
     * TranslateBack method, replace current value by it's translated key for editor usage
     */
    void TranslateBack();
}
