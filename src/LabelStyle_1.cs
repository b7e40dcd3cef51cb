/*
 * Shows a line of text through the attached HUDText, always in white.
 */
using UnityEngine;

using Game;
using Game.Extension;

/// <summary>
/// <para>屏幕中心提示样式 </para>
/// <para>游戏中所有的提示都放在此界面之上所有界面之下。</para>
/// </summary>
public class LabelStyle_1 : MonoExtension
{
    public HUDText      hudStyleText;

    public void SetText(string text)
    {
        this.hudStyleText.Add(text, Color.white, 0.0f);
    }
}
