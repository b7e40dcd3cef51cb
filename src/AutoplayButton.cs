/*
 * Shows and toggles the auto-play flag kept in CoreContext, with a half-second cooldown between
 * toggles. In boss mode, awake forces the flag off and hides both this button and the chat button.
 */
using Game.Context;
using Game.Data;
using Game.Extension;
using UnityEngine;

public class AutoplayButton : MonoExtension
{
    public UISprite backSprite;

    public UISprite textSprite;

    public GameObject chatButton;

    public GameObject enabledObject;

    /// <summary>
    /// Seconds left before another toggle is accepted. OnUpdate counts it down each frame and
    /// ToggleAuto resets it to 0.5.
    /// </summary>
    float delay;

    protected override void OnAwake()
    {
        base.OnAwake();

        if (CoreContext._Get._GameMode == GAME_MODE.BOSS)
        {
            CoreContext._Get._AutoPlay = false;
            _CachedGameObject.SetActive(false);
            chatButton.SetActive(false);
        }

        enabledObject.SetActive(CoreContext._Get._AutoPlay);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
    }

    void ToggleAuto()
    {
        // Clicks during the cooldown are dropped, so rapid double taps cannot flip the flag twice.
        if (delay > 0)
            return;

        delay = 0.5f;

        CoreContext._Get._AutoPlay = !CoreContext._Get._AutoPlay;

        enabledObject.SetActive(CoreContext._Get._AutoPlay);
    }
}
