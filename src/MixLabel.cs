/*
 * Turns tagged text into NGUI labels and sprites placed left to right, moving down a line at each
 * leading newline. A tag "<s:kind params>content</>" produces a sprite, a linked sprite or an
 * underlined link label. Any other text becomes a plain label. Widgets come from _LabelPool and
 * _SpritePool, and each one is placed just after the previous widget. Link widgets also get a
 * HyperLink, a BoxCollider and a UIButtonOffset, prepared through _HyperLinkSource when it is set.
 * Clear returns every used widget to its pool, strips the collider and offset components, and
 * resets the layout state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game.Extension.Utils;
using System.Text.RegularExpressions;
using Game.Context;

public class MixLabel : MonoExtension
{
    #region Fields

    /// <summary>
    /// Position of the first widget on a line; its y drops by prevMaxHeight at each newline.
    /// </summary>
    private Vector3 nextOffset = Vector3.zero;
    /// <summary>
    /// Widgets taken for the current text, handed back to the pools by Clear.
    /// </summary>
    private List<UILabel> usedLabels = new List<UILabel>();
    private List<UISprite> usedSprites = new List<UISprite>();
    /// <summary>
    /// Both pools must be assigned before SetText or Clear runs, since they are dequeued and
    /// enqueued without null checks.
    /// </summary>
    public Queue<UILabel> _LabelPool;
    public Queue<UISprite> _SpritePool;
    /// <summary>
    /// Last widget placed on the current line; null makes the next widget start at nextOffset.
    /// </summary>
    private UIWidget prevWidget;
    /// <summary>
    /// Tallest widget height seen so far. It is reset only by Clear, so it is a running maximum
    /// over all lines rather than over one line.
    /// </summary>
    private float prevMaxHeight;
    public int _FontSize = 20;
    /// <summary>
    /// Sum of the widths of labels and sprites placed since Clear, across all lines; underline
    /// labels are not counted.
    /// </summary>
    public int _LabelWidth;
    /// <summary>
    /// NGUI color tag written before the underscores of an underline; a linkText tag can override
    /// it for one link.
    /// </summary>
    public string _UnderlineColor = "[ffffff]";
    public Font _LabelFont;
    /// <summary>
    /// Cap on sprite height; zero or less turns off the scaling.
    /// </summary>
    public int _MaxSpriteSize;
    public int _LinkDepth;
    public int _StartDepth;
    /// <summary>
    /// When positive, labels get this fixed width and grow in height instead of width.
    /// </summary>
    public int _MaxWidth;
    public Color _LabelColor = Color.white;
    public UIWidget.Pivot _Pivot = UIWidget.Pivot.Left;
    public HyperLinkSource _HyperLinkSource;
    #endregion Fields

    #region Methods

    protected override void OnRelease()
    {
        base.OnRelease();
        Clear();
    }

    public void Clear()
    {
        // Pooled widgets are deactivated and stripped of link components so they can be reused as
        // plain widgets.
        for (var i = 0; i < usedLabels.Count; ++i)
        {
            NGUITools.SetActiveSelf(usedLabels[i].cachedGameObject, false);
            usedLabels[i].cachedGameObject.RemoveComponents<UIButtonOffset>(true);
            usedLabels[i].cachedGameObject.RemoveComponents<BoxCollider>(true);
            _LabelPool.Enqueue(usedLabels[i]);
        }
        for (var i = 0; i < usedSprites.Count; ++i)
        {
            NGUITools.SetActiveSelf(usedSprites[i].cachedGameObject, false);
            usedSprites[i].cachedGameObject.RemoveComponents<UIButtonOffset>(true);
            usedSprites[i].cachedGameObject.RemoveComponents<BoxCollider>(true);
            _SpritePool.Enqueue(usedSprites[i]);
        }

        usedLabels.Clear();
        usedSprites.Clear();
        prevMaxHeight = 0;
        prevWidget = null;
        _LabelWidth = 0;
        nextOffset = Vector3.zero;
    }

    /// <summary>
    /// Sets the text.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetText(string text)
    {
        // Clear first, because the overload with an out parameter appends after any widgets
        // already placed.
        Clear();
        float maxHeight = 0;
        SetText(text, out maxHeight);
    }

    /// <summary>
    /// Returns the first line's height and sets totalMaxHeight to the summed line heights. For
    /// example, "ab\n&lt;s:image x y&gt;&lt;/&gt;" places label "ab", moves down by its height, and
    /// then places a sprite at nextOffset.
    /// </summary>
    public float SetText(string text, out float totalMaxHeight)
    {
        totalMaxHeight = 0;
        // Null or empty text places nothing and reports zero heights.
        if (string.IsNullOrEmpty(text))
        {
            return 0;
        }

        var spritePrefix = "<s:";
        var spriteSuffix = "</>";
        // Positions of the first opening and the first closing tag, found again after each piece
        // is consumed.
        var spriteStart = text.IndexOf(spritePrefix);
        var spriteEnd = text.IndexOf(spriteSuffix);
        var prefixLength = spritePrefix.Length;
        var suffixLength = spriteSuffix.Length;
        var firstLineMaxHeight = 0f;
        var firstLine = true;
        while (text.Length > 0)
        {
            // A newline counts only when it leads the remaining text, that is at the start or
            // right after a tag; other newlines stay inside a label's text.
            if (text.IndexOf("\n") == 0)
            {
                prevWidget = null;
                text = text.Substring(1);
                spriteStart = text.IndexOf(spritePrefix);
                spriteEnd = text.IndexOf(spriteSuffix);
                nextOffset.y -= prevMaxHeight;
                totalMaxHeight += prevMaxHeight;
                firstLine = false;
                continue;
            }

            // The tag's parameters run from after "<s:" to the first '>' and are split on single
            // spaces; its content runs up to "</>". A kind that matches no branch is consumed
            // without a widget.
            if (spriteStart == 0 && spriteEnd > 0)
            {
                var paramsEnd = text.IndexOf(">");
                var spriteParam = text.Substring(prefixLength, paramsEnd - prefixLength);
                var spriteParams = Regex.Split(spriteParam, " ");
                var spriteContent = text.Substring(paramsEnd + 1, spriteEnd - paramsEnd - 1);
                text = text.Substring(spriteEnd + suffixLength);
                // A color may follow a colon, as in "linkText:[ff0000]". It applies only to this
                // link's underline, and the previous color is restored afterwards.
                if (spriteParams[0].Contains("linkText"))
                {
                    // Exactly one link parameter is required after the kind, so that parameter
                    // cannot contain a space.
                    GeneralUtils.Assert(spriteParams.Length == 2);
                    var lastColor = _UnderlineColor;
                    var colorParam = spriteParams[0].Split(':');
                    if (colorParam.Length > 1)
                    {
                        _UnderlineColor = colorParam[1];
                    }

                    var linkParams = spriteParams[1];
                    prevWidget = CreateLinkLabel(prevWidget, spriteContent, linkParams);
                    _UnderlineColor = lastColor;
                }
                else if (spriteParams[0] == "image")
                {
                    prevWidget = CreateSprite(prevWidget, spriteContent);
                }
                else if (spriteParams[0] == "linkImage")
                {
                    GeneralUtils.Assert(spriteParams.Length == 2);
                    var linkParams = spriteParams[1];
                    prevWidget = CreateLinkSprite(prevWidget, spriteContent, linkParams);
                }
            }
            else if (spriteStart < 0 || spriteEnd <= 0)
            {
                // No complete tag is left, so the rest of the text, including any newlines,
                // becomes one label.
                prevWidget = CreateLabel(prevWidget, text);
                text = string.Empty;
            }
            else
            {
                // A tag appears later in the text, so the text before it becomes a label and the
                // loop resumes at the tag.
                var content = text.Substring(0, spriteStart);
                prevWidget = CreateLabel(prevWidget, content);
                text = text.Substring(content.Length);
            }

            if (null != prevWidget)
            {
                // The running maximum is copied into firstLineMaxHeight until the first newline is
                // seen.
                prevMaxHeight = Mathf.Max(prevMaxHeight, prevWidget.height);
                if (firstLine)
                {
                    firstLineMaxHeight = prevMaxHeight;
                }
            }

            spriteStart = text.IndexOf(spritePrefix);
            spriteEnd = text.IndexOf(spriteSuffix);
        }
        // The last line has no trailing newline, so its height is added here.
        totalMaxHeight += prevMaxHeight;
        return firstLineMaxHeight;
    }

    /// <summary>
    /// A pooled label keeps the pivot, font and size it was created with; only newly created labels
    /// receive the current settings.
    /// </summary>
    private UILabel CreateLabel(UIWidget prevWidget, string content)
    {
        UILabel label = null;
        if (_LabelPool.Count > 0)
        {
            label = _LabelPool.Dequeue();
            label.cachedTransform.parent = _CachedTransform;
            NGUITools.SetActiveSelf(label.cachedGameObject, true);
        }
        else
        {
            label = NGUITools.AddChild<UILabel>(_CachedGameObject);
            label.pivot = _Pivot;
            label.ambigiousFont = _LabelFont;
            label.fontSize = _FontSize;
            label.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        label.color = _LabelColor;
        label.depth = _StartDepth;
        usedLabels.Add(label);

        // Reapplied to pooled labels as well. With _MaxWidth set, the width is fixed and the text
        // grows downward.
        label.overflowMethod = _MaxWidth > 0 ? UILabel.Overflow.ResizeHeight : UILabel.Overflow.ResizeFreely;
        if (_MaxWidth > 0)
        {
            label.width = _MaxWidth;
        }

        // A widget follows the previous one at its position plus its width; a previous widget at
        // x=10 with width 40 puts this one at x=50.
        var offset = null != prevWidget ? prevWidget.cachedTransform.localPosition : nextOffset;
        offset.x += null != prevWidget ? prevWidget.width : 0;
        label.cachedTransform.localPosition = offset;
        label.cachedTransform.localScale = Vector3.one;
        label.text = content;
        _LabelWidth += label.width;
        return label;
    }

    private UILabel CreateLinkLabel(UIWidget prevWidget, string content, string linkParam)
    {
        // The link label is a normal label placed in the row, with link components added on top.
        var linkLabel = CreateLabel(prevWidget, content);
        CreateLink(linkLabel, linkParam);

        UILabel underlineLabel = null;
        if (_LabelPool.Count > 0)
        {
            underlineLabel = _LabelPool.Dequeue();
            underlineLabel.cachedTransform.parent = linkLabel.cachedTransform;
            NGUITools.SetActiveSelf(underlineLabel.cachedGameObject, true);
        }
        else
        {
            underlineLabel = NGUITools.AddChild<UILabel>(linkLabel.cachedGameObject);
            underlineLabel.pivot = _Pivot;
            underlineLabel.ambigiousFont = _LabelFont;
            underlineLabel.fontSize = _FontSize;
            underlineLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        // Tracked in usedLabels so Clear returns it to the pool; reusing it later reparents it.
        usedLabels.Add(underlineLabel);

        // Child of the link label, placed 3 units below it.
        underlineLabel.cachedTransform.localPosition = Vector3.down * 3;
        underlineLabel.cachedTransform.localScale = Vector3.one;
        underlineLabel.text = "_";
        // Measures one underscore to count how many span the label; NGUI widths are integers, so a
        // width of 100 over 12 gives 8.
        var underlines = linkLabel.width / underlineLabel.width;
        // The color tag and the closing "[-]" wrap the underscores as NGUI color markup.
        underlineLabel.text = _UnderlineColor;
        for (var i = 0; i < underlines; ++i)
        {
            underlineLabel.text += "_";
        }
        underlineLabel.text += "[-]";
        return linkLabel;
    }

    private UISprite CreateSprite(UIWidget prevWidget, string content)
    {
        UISprite sprite = null;
        if (_SpritePool.Count > 0)
        {
            sprite = _SpritePool.Dequeue();
            sprite.cachedTransform.parent = _CachedTransform;
            NGUITools.SetActiveSelf(sprite.cachedGameObject, true);
        }
        else
        {
            sprite = NGUITools.AddChild<UISprite>(_CachedGameObject);
            sprite.pivot = UIWidget.Pivot.Left;
        }
        sprite.depth = _StartDepth;
        usedSprites.Add(sprite);

        var offset = null != prevWidget ? prevWidget.cachedTransform.localPosition : nextOffset;
        offset.x += null != prevWidget ? prevWidget.width : 0;
        sprite.cachedTransform.localPosition = offset;
        sprite.cachedTransform.localScale = Vector3.one;
        // The content must be two space-separated values, which are passed to
        // Interface.ChangeSprite.
        var spriteParam = Regex.Split(content, " ");
        GeneralUtils.Assert(spriteParam.Length == 2);
        Interface.ChangeSprite(sprite, spriteParam[0], spriteParam[1]);
        sprite.MakePixelPerfect();
        // A sprite taller than the cap is scaled down with its aspect kept: 64x128 with a cap of
        // 32 becomes 16x32.
        if (_MaxSpriteSize > 0 && sprite.height > _MaxSpriteSize)
        {
            var spriteAspect = (float)sprite.width / sprite.height;
            sprite.height = _MaxSpriteSize;
            sprite.width = Mathf.FloorToInt(_MaxSpriteSize * spriteAspect);
        }
        _LabelWidth += sprite.width;
        return sprite;
    }

    private UISprite CreateLinkSprite(UIWidget prevWidget, string content, string linkParam)
    {
        var sprite = CreateSprite(prevWidget, content);
        CreateLink(sprite, linkParam);
        return sprite;
    }
    
    /// <summary>
    /// The collider is sized to the widget, and link widgets draw at _LinkDepth instead of
    /// _StartDepth.
    /// </summary>
    private HyperLink CreateLink(UIWidget linkWidget, string linkParams)
    {
        var hyperLink = linkWidget.cachedGameObject.AddComponent<HyperLink>(false);
        var boxCollider = linkWidget.cachedGameObject.AddComponent<BoxCollider>(false) as BoxCollider;
        linkWidget.cachedGameObject.AddComponent<UIButtonOffset>(false);
        var size = Vector3.one;
        size.x = linkWidget.width;
        size.y = linkWidget.height;
        boxCollider.size = size;
        linkWidget.depth = _LinkDepth;
        linkWidget.ResizeCollider();
        if (null != _HyperLinkSource)
        {
            _HyperLinkSource.PrepareLink(hyperLink, linkParams);
        }
        return hyperLink;
    }

    #endregion Methods
}
