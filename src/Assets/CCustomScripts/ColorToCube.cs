/*
 * Breaks a 2D object into pooled square pieces, each tinted with the color the object showed at
 * that spot. Awake and Update keep the camera from CameraManager centered on the object and framed
 * to its collider bounds. Explode renders that camera into a temporary texture and tests a grid of
 * 0.5-unit cells across the bounds. For each cell that hits this object's own collider, it takes a
 * pooled piece, places and colors it from the matching pixel, gives it the palette UV and launches
 * it upward with spin.
 */
using UnityEngine;

public class ColorToCube : MonoBehaviour
{
    #region Fields
    [Header("References")]
    public Collider2D pc2d;
    public GameObject spawnedObjectPrefab;
    public Vector4 paletteUV;

    private Camera cam;

    [Header("Options")]
    private int castsX = 5;
    private int castsY = 5;

    #endregion

    #region

    private void Awake()
    {
        pc2d = GetComponent<Collider2D>();
        cam = CameraManager.destructiblesRenderCamera;

    }

    Texture2D GrabTextureFromRenderTexture()
    {
        // Fetched again so Explode uses whatever camera CameraManager holds at that moment; with
        // none, the caller gets null and spawns nothing.
        cam = CameraManager.destructiblesRenderCamera;
        
        if (!cam)
            return null;

        var tex = new Texture2D(cam.activeTexture.width, cam.activeTexture.height, TextureFormat.RGBA32, false);
        cam.transform.position = this.transform.position + new Vector3(0, 0, -10);
        // An orthographic size is half the visible height, and the aspect sets the width, so the
        // view matches the bounds exactly: bounds of 2 by 1 give size 0.5 and aspect 2.
        cam.orthographicSize = pc2d.bounds.size.y / 2;
        cam.aspect = pc2d.bounds.size.x / pc2d.bounds.size.y;
        cam.Render();
        // ReadPixels copies from the active render target, so the camera's target must be made
        // active after rendering.
        RenderTexture.active = cam.activeTexture;
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();

        return tex;
    }

    private void Update()
    {
        if (cam)
        {
            cam.transform.position = this.transform.position + new Vector3(0, 0, -10);
            cam.orthographicSize = pc2d.bounds.size.y / 2;
            cam.aspect = pc2d.bounds.size.x / pc2d.bounds.size.y;
        }
    }

    public void DisableVisualRepresentation()
    {
        // Disable sprite
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void Explode()
    {
        var bounds = pc2d.bounds;
        var size = bounds.size;
        float amount = 0.5f;

        // Ceiling makes the grid cover the whole extent: bounds of 1.2 by 0.7 give 3 by 2 cells.
        castsX = Mathf.CeilToInt(size.x / amount);
        castsY = Mathf.CeilToInt(size.y / amount);


        float xDist = amount;
        float yDist = amount;


        var image = GrabTextureFromRenderTexture();

        if (image == null)
            return;

        for (var x = 0; x < castsX; x++)
        {
            for (var y = 0; y < castsY; y++)
            {
                // Cell centers: with min x at 0, columns sit at 0.25, 0.75 and 1.25.
                var origin = (Vector2)bounds.min + new Vector2((0.5f + x) * xDist, (0.5f + y) * yDist);
                // A zero direction with a tiny distance acts as a point query, so only colliders
                // under the cell center are reported.
                var r = Physics2D.Raycast(origin, Vector2.zero, 0.01f);

                if (r.collider == pc2d)
                {
                    // The camera view spans the bounds, so viewport 0..1 maps straight onto
                    // texture pixels; the center (0.5, 0.5) reads pixel (width/2, height/2).
                    var viewpointPosition = cam.WorldToViewportPoint(r.point);
                    var piece = PoolManager.GetObject<MeshRenderer>(spawnedObjectPrefab);

                    // An empty pool ends the whole explosion early, still freeing the texture.
                    if (!piece)
                    {
                        Destroy(image);
                        return;
                    }

                    piece.transform.localScale = new Vector3(Mathf.Max(xDist, yDist), Mathf.Max(xDist, yDist), 1);
                    piece.transform.position = (Vector3)r.point + new Vector3(0, 0, -1);
                    // Adding 0.05 lifts every channel, so pure black cells still show as dark
                    // grey.
                    piece.material.color = new Color(0.05f, 0.05f, 0.05f, 1) + image.GetPixel((int)(image.width * viewpointPosition.x), (int)(image.height * viewpointPosition.y));

                    Rigidbody2D rb = piece.GetComponent<Rigidbody2D>();
                    Vector2 randomDir = r.point - (Vector2)transform.position;
                    // Forcing y to 1 sends every piece upward; x is scaled randomly, so a point 1
                    // unit right with a roll of 0.5 gives (0.5, 1) before normalizing.
                    randomDir.y = 1;
                    randomDir.x *= Random.Range(0f, 1f);
                    randomDir.Normalize();


                    DestructionPiece dpiece = piece.GetComponent<DestructionPiece>();
                    dpiece.SetPaletteColor(paletteUV);


                    rb.AddForce(randomDir * 3, ForceMode2D.Impulse);
                    // The torque sign opposes the horizontal direction, so pieces flung right turn
                    // clockwise.
                    rb.AddTorque(Random.Range(0f, 179f) * -Mathf.Sign(randomDir.x));

                    ReturnToPoolAfterDuration returnToPoolAfterDuration = piece.GetComponent<ReturnToPoolAfterDuration>();
                    returnToPoolAfterDuration.SetPoolAndStartRoutine(spawnedObjectPrefab);
                }
            }
        }
        Destroy(image);
    }
    #endregion
}
