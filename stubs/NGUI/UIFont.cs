// Stand-in for NGUI 3.x's UIFont, a bitmap font asset; the scripts only load it and hand it to a label (see README).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
