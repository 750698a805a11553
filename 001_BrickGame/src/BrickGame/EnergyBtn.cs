/*
 * Button that sends the click sound event and then opens the energy view.
 */
using UniFramework;

namespace BrickGame
{
    public class EnergyBtn : OpenViewButton<EnergyView>
    {
        protected override void OnClick()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            OpenView();
        }
    }
}
