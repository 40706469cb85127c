/*
 * Gives the glass its own material copy, tinted by color, before the base setup.
 */
using UnityEngine;

public class Substance_Glass : Substance {

    public Vector4 color;

    public override void Initialize() {
        material = Instantiate(material);
        material.SetVector("colorPaletteUV", color);

        base.Initialize();
    }
}
