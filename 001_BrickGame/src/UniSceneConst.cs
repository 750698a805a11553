/// <summary>
/// Scene name constants for the launcher, home, battle, gun select and gun repair scenes.
/// </summary>
public class UniSceneConst 
{
    public const string kSceneLauncher = "Launcher";
    public const string kSceneHome = "Home";
    public const string kSceneBattle = "Battle";
    public const string kSceneGunSelect = "GunSelect";
    public const string kSceneGunRepair = "GunRepair";
}
