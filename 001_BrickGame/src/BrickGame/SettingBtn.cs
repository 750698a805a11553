/*
 * Button that sends the click sound event and then opens SettingPopView.
 */
using UniFramework;

namespace BrickGame
{
    public class SettingBtn : OpenViewButton<SettingPopView>
    {
        protected override void OnClick()
        {
            
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            OpenView();
        }

    }
}
