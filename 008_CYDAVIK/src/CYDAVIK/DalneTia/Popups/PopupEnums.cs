/*
 * Enums for announcement kind, popup kind, and which password prompt applies. PopupType's zero
 * member is FALSE, so a default-valued field reads as FALSE.
 */
namespace CYDAVIK.DalneTia.Popups
{
	public enum AnnouncementType
	{
		PRIZE = 0,
		STANDARD = 1,
	}

	public enum PopupType
	{
		FALSE = 0,
		MESSAGE_POPUP_FEEDBACK = 1,
		MESSAGE_POPUP_RATE = 2,
		MESSAGE_POPUP_WELCOME_BACK = 3,
		POPUP_CN_PATH_UPGRADE = 4,
		CN_PATH_UPGRADE_LEVEL1 = 5,
		CN_PATH_UPGRADE_LEVEL2 = 6,
		TIME_LIMIT_EXPIRED = 7,
		MESSAGE_POPUP_SHOPPING_PROMO = 8,
		MESSAGE_JUST_FOR_ME = 9,
		HOLIDAY = 10,
	}

	public enum RequiredPasswordType
	{
		PARENTS = 0,
		TEACHER = 1,
		SETTINGS = 2,
		CHANGE_USER = 3,
		LOGOUT = 4,
	}
}
