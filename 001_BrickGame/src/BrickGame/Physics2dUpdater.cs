using UnityEngine;
using UniFramework.Utils;
namespace BrickGame
{
    /// <summary>
    /// Steps 2D physics by hand once per Update, using a fixed step derived from the target frame
    /// rate rather than the frame's real elapsed time.
    /// </summary>
    public class Physics2dUpdater : SingleMonoInstance<Physics2dUpdater>
    {
        public static float Physics2dDeltaTime = 1f / 60f;

        protected override void DoAwake()
        {
            // GameApp.InitGameSetting sets targetFrameRate to 60, so the step is about 0.0167
            // seconds.
            Physics2dDeltaTime = 1f / Application.targetFrameRate;
        }

        private void Update()
        {
            Physics2D.Simulate(Physics2dDeltaTime);
        }
    }
}
