using UnityEngine;

public enum enumOptionMode : uint
{
	OPTION_MODE_HIGH,
	OPTION_MODE_LOW,
}

/// <summary>
/// Global flags shared across scripts; optionMode HIGH shows unit renderers, LOW hides them.
/// </summary>
public static class CGameManager {

	static public bool isTitleMode = true;		// title mode.
	static public bool upgradeWnd = false;		// upgrade wnd active.
	static public bool skipTitleEvent = false;	// title action skip ( when user touch screen )
	static public bool isFirstTouch = false;
	static public bool isMuteSound = false;
	public static enumOptionMode optionMode = enumOptionMode.OPTION_MODE_HIGH;
	static public bool isActiveClearBonusWnd = false;
	static public bool isAbleClearBonus = false;
	static public bool isOptionWnd = false;
}
