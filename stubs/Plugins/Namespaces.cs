// Stand-in for outside libraries that the game's files name only in `using` lines (HOTween, Dialogue System, uFrame, TouchScript gestures, UnitySteer behaviours).
// A namespace reaches another assembly only through a type in it, so each holds one internal placeholder type.
namespace Holoville.HOTween.Core
{
	internal static class Placeholder
	{
	}
}

namespace PixelCrushers.DialogueSystem
{
	internal static class Placeholder
	{
	}
}

namespace Invert.Data
{
	internal static class Placeholder
	{
	}
}

namespace TouchScript.Gestures
{
	internal static class Placeholder
	{
	}
}

namespace UnitySteer.Behaviors
{
	internal static class Placeholder
	{
	}
}

namespace UnitySteer.Examples
{
	internal static class Placeholder
	{
	}
}
