/*
 * Shows queued title and text pairs one at a time, as a panel that slides in and then back out.
 * Callers enqueue pairs through the public ShowSlide. On each frame, OnUpdate takes the next entry
 * only when no slide is running. A slide first moves the target from slideStart to slideEnd over
 * 0.8 s. A second tween then brings it back after a 1.5 s delay, and only the end of that tween
 * clears isSliding so the next entry can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideSlot
{
	public string title;
	public string content;
}

public class InterfaceSlide : MonoExtension
{
	public UILabel titleLabel;
	public UILabel descLabel;
	public GameObject slideTarget;
	public UIAnchor anchor;

	private bool isSliding = false;

	private Vector3 slideStart = new Vector3(-150f, 60f, 0f);
	private Vector3 slideEnd = new Vector3(154f, 60f, 0f);

	private Queue<SlideSlot> slideSlots = new Queue<SlideSlot>();

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (slideSlots.Count <= 0 || true == isSliding)
			return;

		var extractSlot = slideSlots.Dequeue();
		ShowSlide(extractSlot);
	}

	public void HideSlide()
	{
		// Queued entries stay in the queue, so the next one starts on the following update.
		isSliding = false;
		NGUITools.SetActiveSelf(slideTarget, false);

		Interface.RemoveEffects<ShowInterfaceEffect>(slideTarget);
	}

	public void ShowSlide(string title, string content)
	{
		SlideSlot slot = new SlideSlot();
		slot.title = title;
		slot.content = content;

		slideSlots.Enqueue(slot);
	}

	private void ShowSlide(SlideSlot slot)
	{
		titleLabel.text = slot.title;
		descLabel.text = slot.content;
		isSliding = true;

		Debug.Log("#Slide show start...");
		// The outer lambda runs when the slide-in ends and the last lambda sets up the tween; the
		// return tween is added only after the slide-in finishes, so the two never overlap.
		Interface.AddEffect<TweenMoveShowEffect>(slideTarget, true, (obj) =>
		{
			Debug.Log("#Slide show end...");

			Debug.Log("#Slide hide start...");
			Interface.AddEffect<TweenMoveShowEffect>(slideTarget, false, (obj2) =>
			{
				Debug.Log("#Slide hide end...");
				isSliding = false;
			}, (obj1) =>
			{
				var moveShow = (TweenMoveShowEffect)obj1;
				moveShow._LastTime = 0.8f;
				moveShow._EaseType = iTween.EaseType.easeOutCubic;
				moveShow._MoveFrom = slideEnd;
				moveShow._MoveTo = slideStart;
				moveShow._DelayTime = 1.5f;
			});

		}, (obj) =>
		{
			var moveShow = (TweenMoveShowEffect)obj;
			moveShow._MoveFrom = slideStart;
			moveShow._MoveTo = slideEnd;
			moveShow._LastTime = 0.8f;
			moveShow._EaseType = iTween.EaseType.easeInCubic;
		});
	}
}
