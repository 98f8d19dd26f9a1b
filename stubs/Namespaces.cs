// Namespaces of outside libraries that src/ names in a using line but takes no called type from.
// An empty namespace leaves no trace in an assembly, so each holds one internal marker type.
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core.Easing { internal static class NamespaceMarker { } }
namespace Junkhive.Audio { internal static class NamespaceMarker { } }
namespace KP.Utils { internal static class NamespaceMarker { } }
namespace MVVM.Collections { internal static class NamespaceMarker { } }
namespace MVVM.Extensions { internal static class NamespaceMarker { } }
namespace RVLocalization { internal static class NamespaceMarker { } }
namespace SerializedDBClientSide.Attributes { internal static class NamespaceMarker { } }
namespace Sirenix.OdinInspector { internal static class NamespaceMarker { } }
namespace UnityEngine.Diagnostics { internal static class NamespaceMarker { } }
namespace UnityEngine.Profiling { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace VM.Colors { internal static class NamespaceMarker { } }
namespace VM.DecoratorPattern { internal static class NamespaceMarker { } }
namespace VM.MVVM.Views { internal static class NamespaceMarker { } }
namespace VM.Template { internal static class NamespaceMarker { } }
namespace VM.VMScriptableObjectInstallers { internal static class NamespaceMarker { } }
namespace VM.VMStates { internal static class NamespaceMarker { } }
namespace VMResourcesOutputs { internal static class NamespaceMarker { } }
