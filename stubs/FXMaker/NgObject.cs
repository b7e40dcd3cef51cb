// Stand-in for the FXMaker plugin's NgObject helper (see README).
using UnityEngine;

public class NgObject
{
	/// <summary>
	/// Activates or deactivates the object and every object below it.
	/// </summary>
	public static void SetActiveRecursively(GameObject target, bool bActive)
	{
		Transform transform = target.transform;
		for (int n = transform.childCount - 1; 0 <= n; n--)
		{
			if (n < transform.childCount)
			{
				SetActiveRecursively(transform.GetChild(n).gameObject, bActive);
			}
		}
		target.SetActive(bActive);
	}
}
