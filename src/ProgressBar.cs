/*
 * Fills a slider by elapsed Time.time over a set duration, then runs a completion callback and
 * hides itself. StartProgress sets the timing and activates the object, and OnUpdate drives the
 * fill.
 */
using UnityEngine;
using System;
using Game.Extension.Utils;

public class ProgressBar : MonoExtension
{
	#region DATA

	/// <summary>
	/// 进度条.
	/// </summary>
	public UISlider slider;

	/// <summary>
	/// 完成回调.
	/// </summary>
	Action completedCallback;

	/// <summary>
	/// 检测总时长.
	/// </summary>
	float totalTime;

	/// <summary>
	/// 检测开始时间.
	/// </summary>
	float startTime;

	bool isDone;

	#endregion


	#region FUNC

	protected override void OnUpdate()
	{
		if (Time.time - startTime >= totalTime)
		{
			GeneralUtils.Invoke(ref completedCallback, true);
			gameObject.SetActive(false);
		}
		else
		{
			// E.g. 0.5 s into a 2 s run gives 0.25.
			slider.value = (Time.time - startTime) / totalTime;
		}
	}

	/// <summary>
	/// 开始检测进度条.
	/// </summary>
	public void StartProgress(float totalTime, Action callback, bool forceStart = false)
	{
		// isDone is set on the first start and not cleared here, so later calls restart only with
		// forceStart.
		if (forceStart || !isDone)
		{
			slider.value = 0f;
			this.totalTime = totalTime;
			completedCallback = callback;
			isDone = true;
			startTime = Time.time;
			NGUITools.SetActive(gameObject, true);
		}
	}

	#endregion
}
