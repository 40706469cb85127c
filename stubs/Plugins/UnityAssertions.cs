// Stand-in for Unity's assertions (UnityEngine.Assertions): the scripts import it but use nothing from it.
namespace UnityEngine.Assertions { internal static class Placeholder { } }
