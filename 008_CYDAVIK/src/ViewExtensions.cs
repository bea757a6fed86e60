using System.Globalization;

/// <summary>
/// Conversions for values shown in or read from views.
/// </summary>
public static class ViewExtensions
{
    /// <summary>
    /// Reads an integer such as "42" or " -7 "; text that is not one gives 0, so a label never
    /// throws.
    /// </summary>
    public static int ToInt(this string value)
    {
        int result;
        return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
    }
}
