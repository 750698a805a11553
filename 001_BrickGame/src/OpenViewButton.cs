/*
 * Button that sends the click sound event and then shows the UI window of type T through
 * GameModule.UI.
 */
using BrickGame;
using UniFramework;
using UnityEngine;

public abstract class OpenViewButton<T> : ButtonMonoBase where T : UIWindow, new()
{
    protected override void OnClick()
    {
        GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
        OpenView();
    }
    
    protected void OpenView()
    {
        GameModule.UI.ShowUI<T>();
    }
}
