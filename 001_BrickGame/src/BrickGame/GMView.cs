/*
 * Empty UI window, bound by its Window attribute to the GM view prefab.
 */
using UniFramework;


namespace BrickGame {
    [Window(UILayer.UI, "Assets/Res/Module/Home/Prefab/GMView.prefab")]
    public class GMView : UIWindow {


        private void Init() {

        }
    }
}
