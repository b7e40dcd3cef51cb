/*
 * Sets the sibling UILabel's text once, on Start, to the localized string for key.
 */
using UnityEngine;

public class UIStaticLabelTranslation : MonoBehaviour {
    public string key;

    private UILabel target;
    void Awake() {
        target = GetComponent<UILabel>();
        if(null == target) {
            // A disabled component never receives Start, so a missing label is skipped.
            enabled = false;
        }
    }

    void Start() {
        target.text = Localization.Localize(key);
    }
}
