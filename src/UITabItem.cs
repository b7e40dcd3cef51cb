/*
 * Wraps a sibling UIToggle as one tab. A toggle change shows or hides _ItemSelectedObject, and
 * only a selection passes userData to _OnTabSelected. ForceInit sets the starting value with
 * optionCanBeNone briefly allowed, so a grouped tab can start deselected.
 */
using System;
using UnityEngine;

/// <summary>
/// 众多网页或应用交互界面里最常见的切换方式就是 Tab 切换了。
/// </summary>

public class UITabItem : MonoBehaviour {

    //让Window层知道具体是哪一项选中
    public System.Object userData;

    public System.Action<System.Object> _OnTabSelected;

    public GameObject _ItemSelectedObject;

    public bool _IsSelected { get { return toggleComponent.value; } }

    private UIToggle toggleComponent;

    private void Awake() {
        toggleComponent = GetComponent<UIToggle>();
        EventDelegate.Add(toggleComponent.onChange, ToggleTab);
    }

    public void SetSelected(bool selected) {
            toggleComponent.value = selected;
    }

    //初始化时，某项默认选中
    public void ForceInit(bool val) {
        var optionCanBeNone = toggleComponent.optionCanBeNone;
        toggleComponent.optionCanBeNone = true;
        toggleComponent.value = val;
        toggleComponent.optionCanBeNone = optionCanBeNone;
    }

    private void OnSelectItem() {
        SetSelected(true);
    }

    private void ToggleTab() {
        // UIToggle.current is the toggle that raised this change.
        bool isSelected = UIToggle.current.value;
        NGUITools.SetActive(_ItemSelectedObject, isSelected);

        if (!isSelected) {//UI层需处理可能出现全部取消的情况
            return;
        }
        if(null != _OnTabSelected) {
            _OnTabSelected(userData);
        }
    }
}
