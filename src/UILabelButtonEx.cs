using System;
using UnityEngine;

/// <summary>
/// A button with a text label: a click passes param to _ClickListener.
/// </summary>
public class UILabelButtonEx : MonoExtension
{
    public UILabel label;
    public object param;
    public event Action<object> _ClickListener;

    public void SetTextContent(string text)
    {
        if (null == label) label = GetComponentInChildren<UILabel>();
        if (null != label) label.text = text;
    }

    void OnClick()
    {
        if (null != _ClickListener) _ClickListener(param);
    }
}
