// Stand-in for DOTween (DG.Tweening): the scripts import it but use nothing from it.
namespace DG.Tweening { internal static class Placeholder { } }
