// The game's own namespaces that src/ names in a using line but takes no called type from yet.
namespace OldLEGACY_Conditions { }
namespace PC.Conditions { }
namespace PC.GameManagers { }
namespace PC.Gameplay.Modding { }
namespace PC.GameTime { }
namespace PC.Helpers { }
namespace Tutorial { }
