using UnityEngine;

/// <summary>
/// Measures the frame rate over each half second of real time and shows it on the UILabel of its
/// object when there is one.
/// </summary>
public class FpsText : MonoExtension
{
    public float updateInterval = 0.5f;

    private UILabel label;
    private float startTime;
    private int frames;

    public float _FPS { get; private set; }

    protected override void OnStart()
    {
        base.OnStart();
        label = GetComponent<UILabel>();
        startTime = Time.realtimeSinceStartup;
        frames = 0;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        frames++;
        float elapsed = Time.realtimeSinceStartup - startTime;
        if (elapsed < updateInterval) return;

        _FPS = frames / elapsed;
        startTime = Time.realtimeSinceStartup;
        frames = 0;
        if (null != label) label.text = string.Format("FPS:{0:F1}", _FPS);
    }
}
