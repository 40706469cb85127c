// Job 22: scene 5's spawner button, the dragable block it spawns and the rotation widget around it.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BalanceTests
{
    /// <summary>
    /// The spawner is pressed at this world point, and the spawned block is expected to appear
    /// exactly here. Later presses on the block also start at this point.
    /// </summary>
    static readonly Vector2 SpawnAt = new Vector2(0, -3.5f);

    /// <summary>
    /// Runs the Balance entry point (which must return 0) and spawns one block. It then returns the
    /// first DragableRigidbody found, which the tests take to be the spawned block.
    /// </summary>
    static DragableRigidbody LoadAndSpawn()
    {
        TestHost.Fresh();
        Assert.Equal(0, Program.Main(new[] { "Balance", Path.GetTempFileName() })); // the README's command
        Fingers((0, TouchPhase.Began, SpawnAt)); // the press on the spawner button
        // The pointer-down goes straight to the spawner's EventTrigger. It arrives while finger 0
        // and Mouse0 are still down from the frame above.
        Object.FindObjectOfType<UIButtonSpawner>().GetComponent<EventTrigger>().OnPointerDown(new PointerEventData(EventSystem.current));
        Lift(SpawnAt);
        return Object.FindObjectOfType<DragableRigidbody>();
    }

    // One frame (one fixed step) of fingers as a device reports them: the first finger also moves and presses the mouse.
    static void Fingers(params (int id, TouchPhase phase, Vector2 world)[] f)
    {
        // Maps through the main camera. The implicit conversion to Vector2 drops the depth.
        Vector2 Screen(Vector2 w) => Camera.main.WorldToScreenPoint(w);
        Input.SetTouches(f.Select(t => new Touch { fingerId = t.id, phase = t.phase, position = Screen(t.world) }).ToArray());
        if (f.Length > 0) Input.mousePosition = Screen(f[0].world);
        // Mouse0 stays held until the first finger reports Ended, so an Ended frame or an empty
        // call releases it.
        Input.SetKey(KeyCode.Mouse0, f.Length > 0 && f[0].phase != TouchPhase.Ended);
        // Each call advances exactly one 0.02 s step, so one call is one frame of touches.
        EngineHost.Step(0.02f);
    }

    /// <summary>
    /// The empty frame clears the touch list before the idle time runs.
    /// </summary>
    static void Lift(Vector2 at) { Fingers((0, TouchPhase.Ended, at)); Fingers(); EngineHost.Run(0.25f); } // no double tap

    /// <summary>
    /// Gives the point 2.5 units from the block's centre, at the given angle counterclockwise from
    /// +x. For example, 30 degrees gives an offset of (2.165, 1.25). The tests press the widget's
    /// ring at these points.
    /// </summary>
    static Vector2 Handle(DragableRigidbody block, float degrees) =>
        (Vector2)block.transform.position + 2.5f * new Vector2(Mathf.Cos(degrees * Mathf.Deg2Rad), Mathf.Sin(degrees * Mathf.Deg2Rad));

    [Fact]
    public void SpawnedBlockIsDraggedTurnedAndDroppedOnAccept()
    {
        DragableRigidbody block = LoadAndSpawn();
        Assert.Equal(SpawnAt, (Vector2)block.transform.position);
        Assert.Null(DragableRigidbody.current);

        Fingers((0, TouchPhase.Began, SpawnAt)); // on the block: the widget over it starts the drag
        var to = new Vector2(1, 1);
        Fingers((0, TouchPhase.Moved, to));
        Assert.Same(block, DragableRigidbody.current); // what RopeCutter checks while a block is held
        Assert.True(Vector2.Distance(to, block.transform.position) < 0.1f);
        // The second finger's bearing from the first moves from 0 degrees (right) to 90 degrees
        // (up), so the block should turn about 90 degrees.
        Fingers((0, TouchPhase.Stationary, to), (1, TouchPhase.Began, to + Vector2.right));
        Fingers((0, TouchPhase.Stationary, to), (1, TouchPhase.Moved, to + Vector2.up));
        Assert.InRange(block.transform.eulerAngles.z, 85, 95);
        Fingers((0, TouchPhase.Stationary, to), (1, TouchPhase.Ended, to + Vector2.up));
        Lift(to);

        Fingers((0, TouchPhase.Began, Handle(block, 30))); // the rotate handle, turned by 45 degrees
        Fingers((0, TouchPhase.Moved, Handle(block, 75)));
        Lift(Handle(block, 75));
        // The two-finger turn gives about 90 degrees and the 30 to 75 degree handle drag adds 45,
        // which makes about 135.
        Assert.InRange(block.transform.eulerAngles.z, 130, 140);

        var widget = Object.FindObjectOfType<RotationWidget>();
        Fingers((0, TouchPhase.Began, Handle(block, 150))); // accept
        // Accepting must turn the block into a solid dynamic body, clear the selection and hide
        // the widget.
        Assert.False(block.GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(block.GetComponent<Collider2D>().isTrigger);
        Assert.Null(DragableRigidbody.current);
        Assert.False(widget.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DragStartsOnlyOnTheBlockAndPassesToTheOtherFinger()
    {
        DragableRigidbody block = LoadAndSpawn();
        // A press 2 units right of the block, off it, must not start a drag.
        Fingers((0, TouchPhase.Began, SpawnAt + new Vector2(2, 0)));
        Assert.False(block.isDragging);
        Lift(SpawnAt + new Vector2(2, 0));

        Fingers((0, TouchPhase.Began, SpawnAt));
        Fingers((0, TouchPhase.Stationary, SpawnAt), (1, TouchPhase.Began, SpawnAt + Vector2.right));
        // Finger 0 lifts while finger 1 stays down, so the drag must pass to finger 1.
        Fingers((0, TouchPhase.Ended, SpawnAt), (1, TouchPhase.Stationary, SpawnAt + Vector2.right));
        Vector2 before = block.transform.position;
        Fingers((1, TouchPhase.Moved, SpawnAt + new Vector2(1, 2))); // the second finger now drags, without a jump
        // Finger 1 moves by (0, 2), so the block must move by the same amount from where it was,
        // not snap to the finger.
        Assert.True(Vector2.Distance(before + new Vector2(0, 2), block.transform.position) < 0.1f);
        Assert.Equal(0, block.transform.eulerAngles.z, 3);
        Fingers((1, TouchPhase.Ended, SpawnAt + new Vector2(1, 2)));
        Fingers();
        Assert.False(block.isDragging);
        // After the last finger lifts, the block stops dragging but stays the current block until
        // it is accepted.
        Assert.Same(block, DragableRigidbody.current);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AcceptIsRefusedWhileTheBlockOverlapsTheBase()
    {
        DragableRigidbody block = LoadAndSpawn();
        // Builds a ground collider on the layer named "Base" for the block to overlap.
        var ground = new GameObject("Ground", typeof(BoxCollider2D)) { layer = LayerMask.NameToLayer("Base") }.GetComponent<Collider2D>();
        var body = block.GetComponent<Rigidbody2D>();
        // Reports a trigger contact between the block and the ground, which the call with "Exit"
        // below ends.
        EngineHost.Trigger(block.GetComponent<Collider2D>(), ground);
        Fingers((0, TouchPhase.Began, Handle(block, 150)));
        // While that contact lasts, pressing accept must leave the body kinematic.
        Assert.True(body.isKinematic);
        Lift(Handle(block, 150));
        EngineHost.Trigger(block.GetComponent<Collider2D>(), ground, "Exit");
        Fingers((0, TouchPhase.Began, Handle(block, 150)));
        Assert.False(body.isKinematic);
        Assert.Empty(EngineHost.Exceptions);
    }
}
