/*
 * Animates fish jumping in the main menu. Every child of fishesRoot is reset to the local origin
 * and collected, then the fish are launched one second apart. Each jump follows an arc between two
 * random anchors and starts the fish's next jump after a random delay. Successive jumps alternate
 * between two anchor groups. Every jump runs as a coroutine on this component, so re-enabling it
 * stops all of them and starts the chain over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuFish : MonoBehaviour
{
    public AnimationCurve jumpCurve;
    public Transform fishesRoot;
    public Transform anchors;
    /// <summary>
    /// Counter that is incremented on every jump; its parity picks which anchor group the jump
    /// uses.
    /// </summary>
    int side;

    public float minJumpHeight = 200.0f;
    public float maxJumHeight = 400.0f;
    public float jumpDurationMin = 1.0f;
    public float jumpDurationMax = 3.0f;
    public float minDelay = 1.0f;
    public float maxDelay = 3.0f;

    List<Transform> fishes = new List<Transform>();
    public bool rotateOnlyUpwards = true;

    void InitializeFishes()
    {
        fishes.Clear();

        for (int i = 0; i < fishesRoot.transform.childCount; i++)
        {
            var child = fishesRoot.GetChild(i);
            // Resets each fish to the root's local origin, so a re-enabled menu does not keep fish
            // stranded mid-jump.
            child.transform.localPosition = Vector3.zero;

            fishes.Add(child);
        }
    }

    void OnEnable()
    {
        // Stops the jump chains of an earlier enable, which would otherwise run alongside the new
        // ones.
        StopAllCoroutines();
        InitializeFishes();
        StartCoroutine(FishJumpRoutine());
    }

    IEnumerator FishJump(Transform fish, Transform anchor1, Transform anchor2)
    {
        float time = 0.0f;
        float duration = Random.Range(jumpDurationMin, jumpDurationMax);
        float height = Random.Range(minJumpHeight, maxJumHeight);

        while(time < duration)
        {
            // MoveTowards never passes duration, so the last frame evaluates the curve at exactly
            // 1 and lands on anchor2.
            time = Mathf.MoveTowards(time, duration, Time.deltaTime);

            float eval = jumpCurve.Evaluate(time / duration);
            // Curve value scales the random height; for example, a height of 300 and a curve value
            // of 0.5 lift the fish 150 above the straight anchor-to-anchor line.
            float jumpHeight = height * eval;

            Vector3 pos = Vector3.Lerp(anchor1.localPosition, anchor2.localPosition, time / duration);
            pos.y += jumpHeight;

            var oldPosition = fish.transform.localPosition;

            // Points the fish's up axis along this frame's movement; with rotateOnlyUpwards it is
            // turned only while rising and keeps its last angle while falling.
            if(this.rotateOnlyUpwards == false || oldPosition.y < pos.y)
                fish.transform.rotation = Quaternion.LookRotation(Vector3.forward, pos - oldPosition);

            fish.transform.localPosition = pos;

            yield return null;
        }

        yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));
        // Chains the next jump, so each fish keeps jumping for as long as the component is
        // enabled.
        MakeFishJumpRandomAnchors(fish);
    }

    void MakeFishJumpRandomAnchors(Transform fish)
    {
        // Parity example: side going to 1 is odd, so anchors 3 to childCount-1 are used; the next
        // jump (2) uses anchors 0 to 2. Each group needs at least two anchors for the loop below
        // to find two different indices.
        var assignedSide = (++side) % 2;
        int minAnchor = assignedSide == 1 ? 3 : 0;
        int maxAnchor = assignedSide == 1 ? anchors.childCount : 3;

        int index1 = Random.Range(minAnchor, maxAnchor);
        int index2 = Random.Range(minAnchor, maxAnchor);

        while(index1 == index2)
            index2 = Random.Range(minAnchor, maxAnchor);

        StartCoroutine(FishJump(fish, anchors.GetChild(index1), anchors.GetChild(index2)));
    }

    IEnumerator FishJumpRoutine()
    {
        foreach(var fish in fishes)
        {
            MakeFishJumpRandomAnchors(fish);
            yield return new WaitForSeconds(1.0f);
        }
    }
}
