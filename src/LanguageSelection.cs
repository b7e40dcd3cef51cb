using UnityEngine;

/// <summary>
/// Attach this script to a widget to let users choose between different languages when clicked.
/// To alter the list of languages, use Localization.knownLanguages.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour {
    UIPopupList mList;

    void Start () {
        mList = GetComponent<UIPopupList>();

        // Items are replaced only when languages are loaded; otherwise the list keeps what it
        // already holds.
        if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0) {
            mList.items.Clear();
            for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i) {
                TextAsset ta = Localization.instance.languages[i];
                // Each item is the asset name, and null entries are skipped.
                if (ta != null) mList.items.Add(ta.name);
            }
            mList.value = Localization.instance.currentLanguage;
        }
        // The handler is added after the initial value is set, so that setup does not write
        // currentLanguage back.
        EventDelegate.Add(mList.onChange, OnChange);
    }

    void OnChange () {
        if (Localization.instance != null) Localization.instance.currentLanguage = UIPopupList.current.value;
    }
}
