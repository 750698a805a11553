using UniFramework;
using UniFramework.Event;

public class GameApp
{
    public GameApp()
    {
    }
}
