// Stand-in for the SVG Importer plug-in (SVGImporter): the vector asset, its UI graphic and its scene renderer.
// Nothing is drawn; the renderer keeps the state callers set (colour, sorting, material).
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    // An imported .svg file.
    public class SVGAsset : ScriptableObject
    {
    }

    // The SVG graphic of the UI (colour, enabled and SetNativeSize come from the UI Graphic);
    // vectorGraphics is the asset it shows (for the bar handle's substance icon).
    public class SVGImage : MaskableGraphic
    {
        public SVGAsset vectorGraphics;
    }

    // The SVG mesh of a scene object.
    public class SVGRenderer : MonoBehaviour
    {
        public Color color = Color.white;
        public Material transparentMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
