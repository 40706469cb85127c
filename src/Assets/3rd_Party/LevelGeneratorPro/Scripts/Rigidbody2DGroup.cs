/*
 * Tracks a set of Rigidbody2D bodies with their colliders and reports their combined motion and
 * extent. Bodies come from Add, from the inspector list added in Awake, or from the children
 * during a rebuild. The speed queries let callers wait until the group is at rest, and GetBounds
 * merges the collider bounds. CreateCopy makes a second group on a new object that refers to the
 * same bodies, so it can be queried and destroyed on its own.
 */
using UnityEngine;
using System.Collections.Generic;
using Deform;
using Dreamteck.Splines;

/// <summary>
/// The collider is looked up once, when the body is added, and is null if the body's object has
/// none.
/// </summary>
public class Rigidbody2DGroupEntry {
    public Rigidbody2D rbd;
    public Collider2D collider;

    public Rigidbody2DGroupEntry(Rigidbody2D rbd, Collider2D col) {
        this.rbd = rbd;
        this.collider = col;
    }

}

public class Rigidbody2DGroup : MonoBehaviour {

    public Rigidbody2D[] additionalRigidbodies;

    /// <summary>
    /// Keyed by body, so each body is held once and can be removed directly.
    /// </summary>
    Dictionary<Rigidbody2D, Rigidbody2DGroupEntry> entries = new Dictionary<Rigidbody2D, Rigidbody2DGroupEntry>();

    /// <summary>
    /// Only the entries are copied, not the bodies, and the new object has no parent and no name;
    /// the caller must destroy it. Its own Awake finds additionalRigidbodies unset and adds
    /// nothing.
    /// </summary>
    public Rigidbody2DGroup CreateCopy() {
        GameObject go = new GameObject();
        Rigidbody2DGroup copy = go.AddComponent<Rigidbody2DGroup>();
        foreach(var entry in entries.Values) {
            copy.Add(entry.rbd);
        }

        return copy;
    }

    public void AddAdditionalRigidbodies() {
        if(additionalRigidbodies != null) {
            foreach(var rbd in additionalRigidbodies) {
                Add(rbd);
            }
        }

    }

    public void Clear() {
        entries.Clear();
    }

    /// <summary>
    /// Drops every entry, then re-adds each Rigidbody2D in this object or its children, followed by
    /// the inspector list.
    /// </summary>
    void UpdateRigidyReferencesFromChildren() {
        entries.Clear();
        var childRigidbodies = transform.GetComponentsInChildren<Rigidbody2D>();
        foreach(var rbd in childRigidbodies) {
            Add(rbd);
        }
        AddAdditionalRigidbodies();
    }

    /// <summary>
    /// Returns 0 for an empty group; the angular version below compares absolute values, so spin in
    /// either direction counts.
    /// </summary>
    public float GetMaxVelocity() {
        float max = 0;
        foreach(var entry in entries.Values) {
            if(entry.rbd.velocity.magnitude > max) {
                max = entry.rbd.velocity.magnitude;
            }
        }
        return max;
    }

    public float GetMaxAngularVelocity() {
        float max = 0;
        foreach(var entry in entries.Values) {
            if(Mathf.Abs(entry.rbd.angularVelocity) > max) {
                max = Mathf.Abs(entry.rbd.angularVelocity);
            }
        }
        return max;
    }


    /// <summary>
    /// Example: bodies moving at 0.1 and 0.2 sum to 0.3, which is still above the 0.25 rest
    /// threshold used by the camera.
    /// </summary>
    public float GetVelocitiesMagnitudesSum() {
        float sum = 0;
        foreach(var entry in entries.Values) {
            sum += entry.rbd.velocity.magnitude;
        }
        return sum;
    }

    /// <summary>
    /// Null and already-held bodies are ignored, so repeated calls are harmless.
    /// </summary>
    public void Add(Rigidbody2D rbd) {
        if(rbd) {
            if(entries.ContainsKey(rbd)) {
                return;
            }
            entries.Add(rbd, new Rigidbody2DGroupEntry(rbd, rbd.GetComponent<Collider2D>()));
        }
    }

    public void Remove(Rigidbody2D rbd) {
        entries.Remove(rbd);
    }

    /// <summary>
    /// Starts from the first collider found and encapsulates the rest; bodies without a collider
    /// are skipped, and with none at all the result is a zero-size box at the origin.
    /// </summary>
    public Bounds GetBounds() {
        Bounds bounds = new Bounds();
        bool initialized = false;
        foreach(var entry in entries.Values) {
            if(entry.collider != null) {
                if(initialized) {
                    bounds.Encapsulate(entry.collider.bounds);
                }
                else {
                    bounds = entry.collider.bounds;
                    initialized = true;
                }
            }
        }
        return bounds;
    }

    private void Awake() {
        AddAdditionalRigidbodies();
    }

    /// <summary>
    /// Draws the merged bounds and marks their top corner with a small sphere.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(GetBounds().max, 0.25f);
        GizmosUtility.DrawBounds(GetBounds());
    }

}
