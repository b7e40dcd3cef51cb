using System;
using UnityEngine;

/// <summary>
/// A check box: a click toggles it, checkMark shows the state, and _OnCheck gets userData and the
/// new state.
/// </summary>
public class UICheckBox : MonoExtension
{
    public GameObject checkMark;
    public object userData;
    public Action<object, bool> _OnCheck;

    private bool isChecked;

    public void SetChecked(bool value)
    {
        isChecked = value;
        if (null != checkMark) NGUITools.SetActiveSelf(checkMark, value);
        if (null != _OnCheck) _OnCheck(userData, value);
    }

    void OnClick()
    {
        SetChecked(!isChecked);
    }
}
