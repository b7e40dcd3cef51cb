/*
 * Shows asset patching progress and, when patching succeeds, hands control to the next title
 * window. StartPatch hooks four PatchManager events and then asks for server data. The server
 * check starts the patch, the patch start reveals the percentage label, progress updates that
 * label, and a successful completion starts DelayPatchCompleted. That coroutine waits a frame,
 * initialises the core managers, destroys the PatchManager object and advances the title sequence.
 * FadeOut is a separate exit: it advances the sequence without hiding this window and fades a last
 * image out.
 */
using UnityEngine;
using System.Collections;
using Game.Extension;

public class PatchWindow : InterfaceWindow
{
    public UILabel state;
    public UILabel percentage;

    public UITexture lastTexture;
    public UITexture background;

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        state.text = Localization.Localize("INIT");

        NGUITools.SetActive(percentage.cachedGameObject, false);

        StartPatch();
    }

    public void StartPatch()
    {
        PatchManager._Get._ServerCheckListener += () =>
        {
            state.text = Localization.Localize("PATCH_ASSET");
            PatchManager._Get.StartPatch();
        };

        PatchManager._Get._PatchStartListener += () =>
        {
            NGUITools.SetActive(percentage.cachedGameObject, true);
            state.text = Localization.Localize("PATCH");
        };

        PatchManager._Get._ProgressListener += (progress) =>
        {
            // Example: a progress of 0.456 at file 3 of 10 reads "46% 3/10".
            percentage.text = string.Format("{0}% {1}/{2}", (progress * 100).ToString("F0"), PatchManager._Get._CurrentIndex, PatchManager._Get._TotalCount);
        };

        PatchManager._Get._PatchCompletedListener += (result) =>
        {
            // Only success moves on; a false result changes nothing on screen.
            if (result)
            {
                percentage.text = Localization.Localize("UI_TITLE_PATCH_FINISHED");

                // The coroutine is started by name, so the string must match the method name
                // below.
                StartCoroutine("DelayPatchCompleted");
            }
            else
            { }
        };

        state.text = Localization.Localize("PATCH_SERVER");
        PatchManager._Get.StartGetServerData();
    }

    private IEnumerator DelayPatchCompleted()
    {
        // The first pass yields because the frame has not changed yet. The steps below therefore
        // run on a later frame, after the completion listener that started this coroutine has
        // returned.
        var frame = Time.frameCount;
        while (true)
        {
            if (frame != Time.frameCount)
                break;

            yield return true;
        }

        Game.Context.CoreContext._Get.InitManager();
        Game.Extension.Utils.UnityUtils.Destroy(PatchManager._Get.gameObject);

        state.text = Localization.Localize("PATCH_END");
        NGUITools.SetActive(percentage.cachedGameObject, false);

        InterfaceManager.GetInterface<TitleInterface>().NextWindow();
    }

    private void FadeOut()
    {
        // The window is left up here so the fade below can play over the next window.
        InterfaceManager.GetInterface<TitleInterface>().NextWindow(false);

        NGUITools.SetActiveSelf(lastTexture.cachedGameObject, true);
        NGUITools.SetActiveSelf(background.cachedGameObject, false);

        var scaleEffect = Interface.AddEffect<TweenScaleShowEffect>(lastTexture.cachedGameObject, true, null, (obj) =>
            {
                var scale = (TweenScaleShowEffect)obj;
                scale._LastTime = 2.5f;
                scale._TweenFrom = Vector3.one;
                scale._TweenTo = new Vector3(0.7f, 0.7f, 0.7f);
            });
        // When the alpha fade ends, the window hides itself.
        Interface.AddEffect<TweenAlphaEffect>(lastTexture.cachedGameObject, true, (obj) =>
        {
            Show(false);
        }, (obj) =>
        {
            var alpha = (TweenAlphaEffect)obj;
            alpha._LastTime = 2.5f;
            alpha._AlphaFrom = 1f;
            alpha._AlphaTo = 0f;
        }, scaleEffect);
    }
}
