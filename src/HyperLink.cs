using System;
using UnityEngine;

/// <summary>
/// A clickable link inside a MixLabel; a click calls the listener its HyperLinkSource set.
/// </summary>
public class HyperLink : MonoExtension
{
    public Action<HyperLink> _ClickListener;

    void OnClick()
    {
        if (null != _ClickListener) _ClickListener(this);
    }
}
