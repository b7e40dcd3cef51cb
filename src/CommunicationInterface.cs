/*
 * Waiting overlay kept visible and exclusive while a request counter stays above zero.
 */
using UnityEngine;

/// <summary>
/// 通讯等待界面
/// </summary>
public class CommunicationInterface : InterfacePage
{
	private int showCount;

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		MarkAsExclusive(true);
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();
		MarkAsExclusive(false);
	}

	public void AddCommunication(int count)
	{
		showCount += count;
		// Floors the count at zero, so 1 + (-3) gives 0 and hides the page.
		showCount = Mathf.Clamp(showCount, 0, showCount);
		Show(showCount > 0);
	}
}
