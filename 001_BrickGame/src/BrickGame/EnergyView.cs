/*
 * Empty UI window, bound by its Window attribute to the energy view prefab on the UI layer.
 */
using UniFramework;


namespace BrickGame {
    [Window(UILayer.UI, "Assets/Res/Module/Home/Prefab/EnergyView.prefab")]
    public class EnergyView : UIWindow {
    }
}
