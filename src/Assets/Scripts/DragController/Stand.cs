/*
 * When spawnSubstance is set, adds the component type that SubstanceManager gives for the chosen
 * substance at Start, copies that substance's template parameters onto it and initializes it.
 */
using UnityEngine;

public class Stand : MonoBehaviour
{
    public bool spawnSubstance = true;
    public SubstanceType substance = SubstanceType.Wood;

    void Start()
    {
        if (spawnSubstance)
        {
            Substance component = gameObject.AddComponent(SubstanceManager.GetSubstanceComponent(substance)) as Substance;
            SubstanceManager.CopyParameters(SubstanceManager.GetSubstanceTemplate(substance), component);
            component.Initialize();
        }
    }
}
