/*
 * On each pointer click, logs a UI_BUTTON event to both EventMgr and AFEventMgr, with the window
 * name and button name as parameters.
 */
using SDK.Event;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonEventReporter : MonoBehaviour, IPointerClickHandler
{
    public string uiName;
    public string buttonName;
    void Awake()
    {
        // If no button name is set, it falls back to the GameObject name, so the event always
        // carries a label.
        if (UniFramework.Utils.CommonUtils.IsNullOrEmpty(buttonName))
        {
            buttonName = gameObject.name;
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    { 
        // The uiName value is sent under the key "scene_name".
        EventMgr.INSTANCE.LogEvent(EventPlace.UI_BUTTON, new Dictionary<string, object>
        { { "scene_name", uiName } , { "button_name", buttonName } });
        AFEventMgr.INSTANCE.LogEvent(EventPlace.UI_BUTTON, new Dictionary<string, object>
        { { "scene_name", uiName } , { "button_name", buttonName } });
    }
}
