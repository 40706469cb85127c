/*
 * Scales an object's Rigidbody2D mass by massMultiplier and gives the material, if one is set, to
 * every child SVGRenderer.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;

public class Substance : MonoBehaviour {

    public List<DamageResistanceEntry> resistanceTable = new List<DamageResistanceEntry>();
    public Material material;
    public float massMultiplier = 1f;

    public virtual void Initialize() {
        // Multiplies on each call, so two calls with 2 turn mass 1 into 4.
        GetComponent<Rigidbody2D>().mass *= massMultiplier;

        if(material) {
            foreach(SVGRenderer svgRenderer in GetComponentsInChildren<SVGRenderer>()) {
                svgRenderer.transparentMaterial = material;
            }
        }
    }
}
