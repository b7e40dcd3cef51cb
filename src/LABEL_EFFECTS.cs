/*
 * A single label style. MAX equals 1, the number of styles.
 */
using UnityEngine;

public enum LABEL_EFFECTS
{
    STYLE_1,
    MAX
}
