namespace CYDAVIK.LearningPath.V2
{
	/// <summary>
	/// Lets a log message format itself: "a = '{0}'".Format(a).
	/// </summary>
	public static class StringExtensions
	{
		public static string Format(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
