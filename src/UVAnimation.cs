using UnityEngine;

/// <summary>
/// UV animation.
/// Best used for background.
/// NOTE: If you are using this on some sprite, you could chop a large image into small pieces and set the sprite
/// to pivot at TOP_LEFT
/// </summary>
public class UVAnimation : MonoBehaviour
{
    /// <summary>
    /// Speed on U and V parameter.
    /// </summary>
    public float speedU = 0.1f;
    public float speedV = -0.1f;
    
    private Renderer cachedRenderer;
    
    void Start()
    {
        cachedRenderer = renderer;
    }
    
    void Update()
    {
        if (null != cachedRenderer) {
            // The offset comes from absolute time, not an accumulated sum, so the scroll never
            // drifts. It grows with time and relies on the texture wrap mode to repeat.
            cachedRenderer.material.mainTextureOffset = new Vector2(
                Time.time * speedU,
                Time.time * speedV
            );
        }
    }
}
