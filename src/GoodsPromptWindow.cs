/*
 * Shows a localized purchase prompt chosen by a GOODS_PROMPT value and runs the caller's onSubmit
 * action when confirmed.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 内购品提示窗口
/// </summary>
public class GoodsPromptWindow : InterfaceWindow
{
    public UILabel promptLabel;

    System.Action onSubmit;
    GOODS_PROMPT prompt;

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        onSubmit = parameters.Get<System.Action>("onSubmit");
        // Defaults to MAX when absent, and the assert then rejects it, so callers must pass a real
        // prompt.
        prompt = parameters.Get("prompt", GOODS_PROMPT.MAX);

        GeneralUtils.Assert(prompt != GOODS_PROMPT.MAX);
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // GOODS_PROMPT.SOLUTION, for example, reads "UI_SHOP_PROMPT_SOLUTION".
        GameLayerInterface.SetLabelText(promptLabel, Localization.Localize("UI_SHOP_PROMPT_" + prompt.ToString()));
    }

    private void OnPromptOk()
    {
        GeneralUtils.Invoke(ref onSubmit, true);
    }
}
