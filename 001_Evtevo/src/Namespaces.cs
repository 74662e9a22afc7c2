// The game's own namespaces that its files name only in `using` lines (missing from the first commit): declared empty, which is enough for the `using` lines within this assembly.
namespace InputKit { }
namespace Evtevo.Util { }
namespace Evtevo.Extensions { }
namespace Evtevo.StateSystem { }
namespace Jaltetix.Input { }
namespace Helpers.TempInspector { }
namespace ToolBag { }
namespace UpdateableHandling { }
namespace State { }
namespace KnownTypes { }
