/*
 * Added to each object the editor creates. A click selects the object, starts its drag and makes
 * it LevelEditor's current object; if it is tagged "Dropable", its physics are frozen first. flipX
 * and flipY record flips applied by negating scale. Update drives a disabled DragableObject by
 * hand.
 */
using UnityEngine;

public class LevelEditorDragableObject : MonoBehaviour
{
    private DragableObject myDragable;
    public Collider2D collider2D;
    public bool flipX = false;
    public bool flipY = false;
    
    private void Awake()
    {
        myDragable = GetComponent<DragableObject>();
        collider2D = GetComponent<Collider2D>();
        if(myDragable && myDragable.svgRenderer)
        {
            // Each object gets its own instance of the fixed SVG material.
            myDragable.svgRenderer.transparentMaterial =
                Instantiate(LevelEditor.self.fixedSVGMaterial);
        }
    }

    public void Select()
    {
        Vector2 offset = (Vector2)(Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position);
        // A "Dropable" may be falling, so its body is made kinematic, its velocities are zeroed
        // and its collider becomes a trigger before the drag starts.
        if (tag == "Dropable")
        {
            myDragable.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            myDragable.GetComponent<Rigidbody2D>().isKinematic = true;
            myDragable.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            myDragable.GetComponent<Rigidbody2D>().angularVelocity = 0;
            myDragable.GetComponent<Collider2D>().isTrigger = true;
            myDragable.GetComponent<Collider2D>().enabled = true;
            myDragable.enabled = true;
        }

        if (myDragable != null)
        {
            myDragable.BeginDrag(offset);
        }
        LevelEditor.findSelf.SetCurrentDragableObject(myDragable);
    }

    private void OnMouseDown()
    {
        Select();
    }

    private void OnDrawGizmos()
    {
        // Draws a translucent blue box over the selected object's collider bounds in the Scene
        // view.
        if (gameObject == LevelEditor.findSelf.currentDragable)
        {
            Gizmos.color = new Color(0, 0, 0.75f, 0.2f);
            Gizmos.DrawCube(myDragable.GetComponent<Collider2D>().bounds.center, myDragable.GetComponent<Collider2D>().bounds.size);
        }
    }

    void Update()
    {
        // Stands and collectables keep DragableObject disabled, so its Update is called from here
        // instead.
        if (myDragable != null && !myDragable.enabled)
        {
            myDragable.Update();
        }
    }
}
