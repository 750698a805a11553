using UniFramework;


namespace BrickGame {
    /// <summary>
    /// Window opened by EnergyBtn.
    /// </summary>
    public class EnergyView : UIWindow {
    }
}
