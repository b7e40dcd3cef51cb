/*
 * Lays out one notice line in the notice grid. OnAwake sets the rich label's font size, sprite
 * limit, underline color and link depth. The owner then injects the shared label and sprite pools,
 * the font and the link source before calling FillNotice. FillNotice sets the text and resizes the
 * widget to the text's measured height.
 */
using Game.Context;
using Game.Extension;
using System.Collections.Generic;
using UnityEngine;

public class NoticeGridItem : MonoExtension
{
  public MixLabel messageLabel;
  public UIWidget widget;

  protected override void OnAwake()
  {
    base.OnAwake();
    this.messageLabel._FontSize = Constant._Min_NoticeFontSize;
    this.messageLabel._MaxSpriteSize = 60;
    this.messageLabel._UnderlineColor = "[ff0000]";
    // Links get a depth one above the item's widget.
    this.messageLabel._LinkDepth = this.widget.depth + 1;
  }

  public void Clear()
  {
    this.messageLabel.Clear();
  }

  /// <summary>
  /// The queues are the owner's, so every item draws from and returns to the same pools.
  /// </summary>
  public void SetPool(Queue<UILabel> labelPool, Queue<UISprite> spritePool)
  {
    this.messageLabel._LabelPool = labelPool;
    this.messageLabel._SpritePool = spritePool;
  }

  public void SetFont(Font labelFont)
  {
    this.messageLabel._LabelFont = labelFont;
  }

  public void SetLinkSource(HyperLinkSource linkSource)
  {
    this.messageLabel._HyperLinkSource = linkSource;
  }

  public void FillNotice(string notice)
  {
    float allLinesHeight = 0.0f;
    float height = this.messageLabel.SetText(notice, out allLinesHeight);
    Vector3 localPosition = this.messageLabel._CachedTransform.localPosition;
    // Moves the label down by half of the height returned by SetText; a returned height of 30 puts
    // it at y = -15.
    localPosition.y = -height * 0.5f;
    this.messageLabel._CachedTransform.localPosition = localPosition;
    // The widget takes the floor of the combined line height, so 47.8 becomes 47.
    this.widget.height = Mathf.FloorToInt(allLinesHeight);
  }
}
