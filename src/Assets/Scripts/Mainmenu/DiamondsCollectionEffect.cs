/*
 * Flies diamond sprites from start to target along random quadratic Bezier curves while a text
 * updater counts up. PlayAnimation splits totalDiamonds into per-particle ticks, then FlyAway
 * launches the children of particlesRoot one by one and waits only for the last. Each arrival
 * plays the arrival animation and adds one tick to the updater's offset. The remainder is added at
 * the end so the added amounts sum to the total, and the updater clamps its offset at zero.
 */
using System.Collections;
using UnityEngine;

public class DiamondsCollectionEffect : MonoBehaviour
{

    public Transform start;
    public Transform target;

    public Transform particlesRoot;

    public GenericAnimation anim;

    public bool playOnAwake;

    public DiamondsTextUpdater updater;

    public int totalDiamonds;

    public int diamondsPerTick;

    private int usedDiamonds;

    public float timeBetweenDiamonds = 0.05f;

    public float translationSpeed    = 1f;


    void OnEnable()
    {
        // Resets the run counters and hides every particle so a re-enable starts fresh.
        usedDiamonds = 0;
        diamondsPerTick = 0;

        for (int i = 0; i < particlesRoot.childCount; i++)
        {
            particlesRoot.GetChild(i).gameObject.SetActive(false);
        }

        if(anim == null)
        {
            // Falls back to the target's own animation for arrival feedback.
            anim = target.GetComponent<GenericAnimation>();
        }

        if (playOnAwake)
        {
            // Auto-play launches 50 particles, so particlesRoot needs at least 50 children or
            // GetChild fails.
            this.PlayAnimation(50);
        }
    }


    private Vector2 Bezier(Vector2 p1, Vector2 p2, Vector2 tangent, float t)
    {
        // Quadratic Bezier: (1-t)^2*p1 + 2(1-t)t*tangent + t^2*p2, where tangent is the control
        // point the curve bends toward. At t=0.5 this is 0.25*p1 + 0.5*tangent + 0.25*p2.
        float u1 = t * t;

        float u2 = 1-t;

        float u3 = u2 * u2;


        Vector2 B = u3 * p1 + 2 * u2 * t * tangent + u1 * p2;
        return B;
    }

    private Vector2[] GetBezierPoints(Vector2 p1, Vector2 p2, Vector2 tangent, int interpolation)
    {
        Vector2[] query = new Vector2[interpolation+1];

        // Samples t = 0, 1/n, … (n-1)/n and sets the final point exactly to p2, giving n+1 points;
        // e.g. n=10 gives 11 points spaced 0.1 apart.
        float step = 1f / interpolation;

        for (int i = 0; i < interpolation; i++)
        {
            query[i] = Bezier(p1, p2, tangent, step * i);
        }

        query[interpolation] = p2;

        return query;
    }

    public void PlayAnimation(int count)
    {
        // Rounds up, e.g. 120 diamonds over 50 particles gives 3 per tick.
        this.diamondsPerTick = Mathf.CeilToInt((float)this.totalDiamonds / (float)count);

        // Stops any earlier run, including particles that are still in flight.
        base.StopAllCoroutines();
        base.StartCoroutine(FlyAway(count, timeBetweenDiamonds));
    }

    private IEnumerator TranslateObject(Transform item, Vector2[] path, float speed)
    {
        item.gameObject.SetActive(true);


        int index = 1;
        item.position = path[0];

        while (index < path.Length)
        {
            // The step scales with the main camera's orthographic size, so apparent speed holds at
            // any zoom. Assigning the Vector2 result to position sets z to 0.
            Vector2 newPosition = Vector2.MoveTowards(item.position, 
                                                      path[index], 
                                                      Time.deltaTime * Camera.main.orthographicSize * speed);
            item.position = newPosition;

            // MoveTowards lands exactly on the waypoint once the remaining distance fits in one
            // step, so this equality eventually holds.
            if (newPosition == path[index])
            {
                index += 1;
            }

            yield return null;
        }

        if (anim)
        {
            anim.Play();
        }

        // A tick is added only while the running sum stays below the total. E.g. with total 120
        // and tick 3, after 39 arrivals the sum is 117; later arrivals are skipped and FlyAway
        // adds the final 3.
        if (usedDiamonds + this.diamondsPerTick < this.totalDiamonds)
        {
            this.usedDiamonds += this.diamondsPerTick;
            updater.TranslateOffset(this.diamondsPerTick);
        }
        item.gameObject.SetActive(false);
    }

    private Vector2 GetRandomTangentPoint()
    {
        float xDif = Mathf.Abs(start.position.x - target.position.x);
        float yDif = Mathf.Abs(start.position.y - target.position.y);

        float xPosition = 0;
        float yPosition = 0;

        // Picks a control point in the middle half of the horizontal span, and in either the top
        // or bottom quarter of the vertical span, so curves bow one of two ways. Offsets are added
        // to start's coordinates because the differences are absolute.
        int higher = UnityEngine.Random.Range(0, 2);

        if (higher == 0)
        {
            xPosition = UnityEngine.Random.Range(start.position.x + xDif * 0.25f, start.position.x + xDif * 0.75f);
            yPosition = UnityEngine.Random.Range(start.position.y + yDif * 0.75f, start.position.y + yDif * 1f);
        }
        else
        {
            xPosition = UnityEngine.Random.Range(start.position.x + xDif * 0.25f, start.position.x + xDif * 0.75f);
            yPosition = UnityEngine.Random.Range(start.position.y + yDif * 0f, start.position.y + yDif * 0.25f);
        }

        return new Vector2(xPosition, yPosition);
    }

    private IEnumerator FlyAway(int count, float delay)
    {
        for (int i = 0; i < count; i++)
        {
            if (i == count-1)
            {
                // Only the last particle is awaited, so the remainder is added after it lands;
                // earlier ones launch every delay seconds without waiting.
                yield return StartCoroutine(this.TranslateObject(this.particlesRoot.GetChild(i), this.GetBezierPoints(start.position, target.position, this.GetRandomTangentPoint(), 10), this.translationSpeed));
            }
            else
            {
                StartCoroutine(this.TranslateObject(this.particlesRoot.GetChild(i), this.GetBezierPoints(start.position, target.position, this.GetRandomTangentPoint(), 10), this.translationSpeed));
                yield return new WaitForSeconds(delay);
            }
        }

        if (usedDiamonds < totalDiamonds)
        {
            updater.TranslateOffset(this.totalDiamonds - this.usedDiamonds);
        }
    }
}
