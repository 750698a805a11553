// Namespaces that files of this part import but that hold none of its types any more: the
// hot-update assembly (HotFix), the table exporter (Excel2Json, cfg), the logger (LogUtility), the
// map editor (DORMETRO.MapMaker), the gun mode's old name (WeaponAssembly, RootScene) and the
// game's old sub-namespaces. They are declared empty so those imports resolve; nothing is used
// from them.

namespace cfg
{
}

namespace cfg.Enums
{
}

namespace Excel2Json
{
}

namespace LogUtility
{
}

namespace HotFix
{
}

namespace HotFix.Manager
{
}

namespace HotFix.ConfigAccessor
{
}

namespace HotFix.Event
{
    /// <summary>
    /// Named by the alias in LevelSelectWindow, which uses none of it; it declares no values.
    /// </summary>
    public enum ValueType
    {
    }
}

namespace BrickGame.Config
{
}

namespace BrickGame.GameConfig
{
}

namespace BrickGame.Data
{
}

namespace BrickGame.Battle.Commands
{
}

namespace BrickGame.Battle.MapNode.Constant
{
}

namespace DORMETRO.MapMaker
{
}

namespace WeaponAssembly
{
}

namespace RootScene
{
}
