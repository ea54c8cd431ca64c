using UnityEngine;

/// <summary> Constants shared by the game's scripts. </summary>
public static class Settings
{
	// This device's guest account.
	public static readonly string GUEST_USERNAME = "guest" + SystemInfo.deviceUniqueIdentifier;
	public static readonly string GUEST_PASSWORD = SystemInfo.deviceUniqueIdentifier;
	public static readonly string GUEST_EMAIL = GUEST_USERNAME + "@guest.invalid";

	// PlayerPrefs keys of the daily bonus.
	public const string BONUS_COUNT_PREF = "BonusCount";
	public const string BONUS_LAST_DAY_PLAYED = "BonusLastDayPlayed";

	public const int FPS_LIMIT = 30;

	public const string MENU_SCENE = "Menu";
}
