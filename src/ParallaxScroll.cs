using UnityEngine;

/// <summary>
/// Scrolls two textures at different rates from offset; the foreground moves three times faster.
/// </summary>
public class ParallaxScroll : MonoBehaviour
{

    // Scrolling speed of the background and the foreground

    public float backgroundSpeed = 0.02f;
    public float foregroundSpeed = 0.06f;

    // The renderer's at the background and at the foreground
    public Renderer background;
    public Renderer foreground;
    // Current camera position
    public float offset;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float backgroundOffset = offset * backgroundSpeed;
        float foregroundOffset = offset * foregroundSpeed;

        // Adjust texture offset of the background and foreground renderer's material
        background.material.mainTextureOffset = new Vector2(backgroundOffset, 0);
        foreground.material.mainTextureOffset = new Vector2(foregroundOffset, 0);
    }
}
