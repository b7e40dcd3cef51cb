/*
 * Holds a tooltip's text, title, placement, style, offsets and display settings; it has no
 * behavior of its own.
 */
using UnityEngine;

public class TipsSource : MonoExtension
{
    public string _Tips;
    public string _TipsTitle;
    public TIP_DIRECTION _TipDirection;
    public TIP_ANCHOR _TipAnchor;
    public TIP_STYLE _TipStyle;
    public Vector2 _TipContentInnerOffset;
    public Vector3 _TipOffsetFromAnchor;
    public Vector3 _ScaleFactor = Vector3.one;
    public int _HideSeconds;
    public BoxCollider _SourceBounds;
    public UnityEngine.Transform _CustomAnchorPoint;
}
