using UnityEngine;

/// <summary>
/// When the button is clicked, toggle the activate state of the specified object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour {
    /// <summary>
    /// Target object whose active state will be changed.
    /// </summary>
    public GameObject target;

    /// <summary>
    /// Whether the target game object will be set to active or inactive.
    /// </summary>
    public bool state = true;

    /// <summary>
    /// Sets the fixed state rather than flipping it, so repeated clicks leave the target as it is.
    /// </summary>
    void OnClick () {
        if (target != null) NGUITools.SetActive(target, state);
    }
}
