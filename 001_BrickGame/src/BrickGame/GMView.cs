using UniFramework;


namespace BrickGame {
    /// <summary>
    /// Debug window opened by GmBtn.
    /// </summary>
    public class GMView : UIWindow {


        private void Init() {

        }
    }
}
