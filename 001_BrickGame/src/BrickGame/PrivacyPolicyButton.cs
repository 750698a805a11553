/*
 * Button that sends the click sound event and opens the privacy policy page in the system browser
 * through Application.OpenURL.
 */
using UnityEngine;
using UniFramework;

namespace BrickGame
{
public class PrivacyPolicyButton : ButtonMonoBase
{
    protected override void OnClick()
    {
        GameEvent.Send(AudioEvent.s_AudioEvent, "SFX_UI_BUTTON_CLICK");
        Application.OpenURL("https://legal.example/gunsmith-privacy");
    }
}
}
