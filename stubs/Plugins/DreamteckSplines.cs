// Stand-in for Dreamteck Splines (Dreamteck.Splines): the scripts import it but use nothing from it.
namespace Dreamteck.Splines { internal static class Placeholder { } }
