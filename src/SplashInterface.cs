using UnityEngine;

/// <summary>
/// Plays the logo movie full screen on a black background when shown; any input cancels it, and
/// scaling keeps the aspect ratio.
/// </summary>
public sealed class SplashInterface : InterfacePage {
    public override void OnShowInterface() {
        base.OnShowInterface();
        Handheld.PlayFullScreenMovie("logo.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
    }
}
