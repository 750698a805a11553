/*
 * Button that sends the click sound event and opens the terms of service page through
 * Application.OpenURL.
 */
using UniFramework;

namespace BrickGame
{
    public class TermsOfServiceButton : ButtonMonoBase
    {
        protected override void OnClick()
        {
            GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
            UnityEngine.Application.OpenURL("https://legal.example/gunsmith-termsofuse");
        }
    }
}
