/*
 * Enums for account type, clothing store choice, gender, and combinable user flags.
 */
namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
	public enum AccountType
	{
		TEACHER = 0,
		PARENT = 1,
		STUDENT = 2,
		CHILD = 3,
		LIBRARY = 4,
		PARENT_DEMO = 5,
		NONE = 6,
	}

	public enum ChosenClothingStore
	{
		UNDEFINED = 0,
		MALE = 1,
		FEMALE = 2,
	}

	public enum Gender
	{
		UNDEFINED = 0,
		MALE = 1,
		FEMALE = 2,
	}

	/// <summary>
	/// Every flag value is a power of two, so several can share one int. For example, ACTIVATED |
	/// SUBSCRIBED is 10.
	/// </summary>
	[System.Flags]
	public enum USER_FLAG
	{
		DISABLED = 1,
		ACTIVATED = 2,
		INACTIVE = 4,
		SUBSCRIBED = 8,
		SUBDONE = 16,
		SCHOOL = 32,
		REQUIRE_PWD = 256,
		BOY_FEATURES = 4096,
		GIRL_FEATURES = 8192,
		HIDE_PATH = 524288,
		LOGINHASH = 2097152,
		LIBRARY_ACCESS = 536870912,
	}
}
