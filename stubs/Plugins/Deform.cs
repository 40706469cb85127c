// Stand-in for the Deform mesh deformers (Deform): the scripts import it but use nothing from it.
namespace Deform { internal static class Placeholder { } }
