// The game's own namespaces that src/ names in a using line but takes no called type from yet.
namespace OldLEGACY_Conditions { }
namespace PC.Common { }
namespace PC.Conditions { }
namespace PC.DataWithConditions { }
namespace PC.GameManagers { }
namespace PC.GameServices.Time { }
namespace PC.GameTime { }
namespace PC.Gameplay.Modding { }
namespace PC.Helpers { }
namespace PC.PointsOfInterests { }
namespace PC.Reactive { }
namespace PC.TimeInGame { }
namespace Tutorial { }
