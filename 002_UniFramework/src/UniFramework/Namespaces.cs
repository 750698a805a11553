// Namespaces that game files import (using UniFramework.Event; .UI; .Pooling; .Machine) without
// using any type from them. A namespace exists in a compiled assembly only through a type in it,
// so each holds one internal marker.

namespace UniFramework.Event
{
	internal static class EventNamespace
	{
	}
}

namespace UniFramework.UI
{
	internal static class UINamespace
	{
	}
}

namespace UniFramework.Pooling
{
	internal static class PoolingNamespace
	{
	}
}

namespace UniFramework.Machine
{
	internal static class MachineNamespace
	{
	}
}
