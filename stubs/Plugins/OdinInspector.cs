// Stand-in for Odin Inspector (Sirenix.OdinInspector): the scripts import it but use nothing from it.
namespace Sirenix.OdinInspector { internal static class Placeholder { } }
