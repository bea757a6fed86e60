/*
 * Extension methods that wrap a string in Unity rich-text color tags so log messages stand out in
 * the console. Each LCn uses the matching LOG_COLOR_n hex code, and the named variants forward to
 * them: "ok".LC2() returns "<color=#00ff00>ok</color>".
 */
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
	public static class LogColorExtensions
	{
		
		#region Constants
		private const string LOG_COLOR_1 = "ff0000";
		private const string LOG_COLOR_2 = "00ff00";
		private const string LOG_COLOR_3 = "00ffff";
		private const string LOG_COLOR_4 = "ffff00";
		private const string LOG_COLOR_5 = "ff00ff";
		private const string LOG_COLOR_6 = "ffffff";
		private const string LOG_COLOR_7 = "007f00";

		private const string SL1 = "<color=#" + LOG_COLOR_1 + ">";
		private const string SL2 = "<color=#" + LOG_COLOR_2 + ">";
		private const string SL3 = "<color=#" + LOG_COLOR_3 + ">";
		private const string SL4 = "<color=#" + LOG_COLOR_4 + ">";
		private const string SL5 = "<color=#" + LOG_COLOR_5 + ">";
		private const string SL6 = "<color=#" + LOG_COLOR_6 + ">";
		private const string SL7 = "<color=#" + LOG_COLOR_7 + ">";


		private const string EL = "</color>";
		#endregion


		#region LC1
		public static string LC1(this string msg)
		{
			return SL1 + msg + EL;
		}

		public static string LC2(this string msg)
		{
			return SL2 + msg + EL;
		}

		public static string LC3(this string msg)
		{
			return SL3 + msg + EL;
		}

		public static string LC4(this string msg)
		{
			return SL4 + msg + EL;
		}

		public static string LC5(this string msg)
		{
			return SL5 + msg + EL;
		}

		public static string LC6(this string msg)
		{
			return SL6 + msg + EL;
		}

		public static string LC7(this string msg)
		{
			return SL7 + msg + EL;
		}

		
		#endregion
		
		
		#region Semantic

		/// <summary>
		/// Red is LC1, green LC2, cyan LC3, yellow LC4, magenta LC5, white LC6 and dark green LC7.
		/// </summary>
		public static string LC_RED(this string msg)
		{
			return LC1(msg);
		}

		public static string LC_GREEN(this string msg)
		{
			return LC2(msg);
		}

		public static string LC_CYAN(this string msg)
		{
			return LC3(msg);
		}

		public static string LC_YELLOW(this string msg)
		{
			return LC4(msg);
		}

		public static string LC_MAGENTA(this string msg)
		{
			return LC5(msg);
		}
		public static string LC_WHITE(this string msg)
		{
			return LC6(msg);
		}
		
		public static string LC_DARK_GREEN(this string msg)
		{
			return LC7(msg);
		}

		/// <summary>
		/// Green when condition is true and red otherwise, so a pass or fail result can color its
		/// own message.
		/// </summary>
		public static string LC_CONDITIONAL(this string msg, bool condition)
		{
			string col = condition ? SL2 : SL1;
			return col + msg + EL;
		}

		#endregion
	}
}
