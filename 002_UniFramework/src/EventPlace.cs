/*
 * Holds the string names passed as event names to LogEvent. The reporters in this code use
 * UI_BUTTON, UI_SHOW and UI_CLOSE. The UI values differ from their constant names, and what is
 * logged is the string value, not the constant name.
 */
using UnityEngine;

public class EventPlace  
{
    public const string USER_LOGIN = "USER_LOGIN";

    public const string USER_LOGOUT = "USER_LOGOUT";

    public const string USER_IDENTIFY = "USER_IDENTIFY";

    public const string ENTER_GAME = "ENTER_GAME";

    public const string HOT_UPDATE_START = "HOT_UPDATE_START";

    public const string HOT_UPDATE_FINISHED = "HOT_UPDATE_FINISHED";

    public const string START_UP_LOAD_COMPLETE = "START_UP_LOAD_COMPLETE";

    public const string UI_SHOW = "uiShow";

    public const string UI_CLOSE = "uiClose";

    public const string UI_BUTTON = "ui_button";

    public const string APP_PAUSE = "el_pause";

    public const string LAUNCHER_FINISHED = "LAUNCHER_FINISHED";
}
