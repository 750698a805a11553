namespace GunAssembly
{
    /// <summary>
    /// Marks UI components that UIServiceLocator keeps by type and key; it declares no members.
    /// </summary>
    public interface IUITrigger
    {
    }
}
