using UnityEngine;

/// <summary>
/// Measures the frame rate over each half second of real time and draws it in the corner (OnGUI).
/// </summary>
public class FpsText : MonoExtension
{
    public float updateInterval = 0.5f;

    private float startTime;
    private int frames;

    public float _FPS { get; private set; }

    protected override void OnStart()
    {
        base.OnStart();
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
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(Screen.width - 100, 0, 100, 20), string.Format("FPS:{0:F1}", _FPS));
    }
}
