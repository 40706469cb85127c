/*
 * An empty MonoBehaviour: a component type with no fields, methods or Unity messages.
 */
using UnityEngine;

public class MapsWindow : MonoBehaviour
{
}
