namespace CYDAVIK.DalneTia.UserData
{
	/// <summary>
	/// Reads bit flags packed into one int, as the account's user flags are sent.
	/// </summary>
	public static class ByteFlagChecker
	{
		/// <summary>
		/// True when every bit of the flag is set in the packed value.
		/// </summary>
		public static bool CheckFlag(int flags, int flag)
		{
			return flag != 0 && (flags & flag) == flag;
		}
	}
}
