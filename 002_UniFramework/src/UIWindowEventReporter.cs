/*
 * Logs a window's show and close events to both event managers and reports the shown duration in
 * unscaled seconds. Each time the window shows, it also records the window as the LAST_STAY_WINDOW
 * user property.
 */
using SDK.Event;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class UIWindowEventReporter : MonoBehaviour
{
    public string windowName;
    float enterTime;
    void Awake()
    {
        // Awake runs before the first OnEnable, so the fallback name is in place before the first
        // show event.
        if (UniFramework.Utils.CommonUtils.IsNullOrEmpty(windowName))
        {
            windowName = gameObject.name;
        }
    }

    void OnEnable()
    {
        // Unscaled time keeps timeScale changes from skewing the duration. For example, enabling
        // at 12.5 and disabling at 20 gives showTime 7.5.
        enterTime = Time.unscaledTime;

        EventMgr.INSTANCE.LogEvent(EventPlace.UI_SHOW,
                new Dictionary<string, object> { { "window_name", windowName } });
        AFEventMgr.INSTANCE.LogEvent(EventPlace.UI_SHOW,
                new Dictionary<string, object> { { "window_name", windowName } });

        // Overwritten on every show, so it holds the most recently shown window.
        EventMgr.INSTANCE.user_set("LAST_STAY_WINDOW", windowName);
    }



    void OnDisable()
    {
        float time = Time.unscaledTime - enterTime;
        EventMgr.INSTANCE.LogEvent(EventPlace.UI_CLOSE,
                new Dictionary<string, object> { { "window_name", windowName }, { "showTime",  time} });
        AFEventMgr.INSTANCE.LogEvent(EventPlace.UI_CLOSE,
                new Dictionary<string, object> { { "window_name", windowName }, { "showTime", time } });
    }

}
