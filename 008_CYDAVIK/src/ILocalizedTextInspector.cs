/// <summary>
/// Supplies the text to localize and accepts the localized string back.
/// </summary>
public interface ILocalizedTextInspector
{
	string GetTextForLocalization();
	void SetLocalizedText(string localizedText);
}
