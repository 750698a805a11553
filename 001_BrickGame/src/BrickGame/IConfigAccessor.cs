/*
 * Contracts for config accessors, which initialise and report a module name, and config catalogs.
 */
namespace BrickGame
{
    public interface IConfigAccessor
    {
        void Init();
        string GetModuleName();
    }

    public interface IConfigCatalog
    {
        void Init();
    }
}
