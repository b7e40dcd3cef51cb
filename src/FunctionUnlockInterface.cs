/*
 * Pops up a function-unlock notice. The Activate.Content event fills the title, text and
 * background and scales the panel in. After a fixed wait the page closes and runs the caller's
 * onComplete.
 */
using System.Collections;
using UnityEngine;
using Game.Extension.Utils;

/// <summary>
/// 恭喜开启新系统界面
/// </summary>
public class FunctionUnlockInterface : InterfacePage
{
	public UILabel titleLabel;
	public UILabel contentLabel;
	public UISprite backgroundSprite;

	protected override void BeforeStart()
	{
		base.BeforeStart();

		// Kept hidden until content arrives, so the panel never shows at full size before its
		// scale-in.
		NGUITools.SetActiveSelf(_TweenTarget, false);

		RegisterEventHandler("Activate.Content", ActivateContent);
	}

	public override bool IsPermanent()
	{
		return true;
	}

	private void ActivateContent(HashParameters parameters)
	{
		SetLabelText(titleLabel, parameters.Get<string>("title", string.Empty));
		SetLabelText(contentLabel, parameters.Get<string>("content", string.Empty));
		ChangeSprite(backgroundSprite, parameters.Get<string>("atlas", string.Empty), parameters.Get<string>("sprite", string.Empty));

		Vector3 srcScale = new Vector3(0.01f, 0.01f, 1f);
		Vector3 destScale = Vector3.one;

		NGUITools.SetActiveSelf(_TweenTarget, true);
		_TweenTarget.transform.localScale = srcScale;
		iTween.ScaleTo(_TweenTarget, iTween.Hash("scale", destScale, "time", 1.2f, "delay", 0.5f,
			"ignoretimescale", true, "easeType", iTween.EaseType.easeOutElastic, "isLocal", true));

		// The close waits 2.5 s, past the 0.5 s delay plus the 1.2 s tween, so the animation
		// finishes first.
		StartCoroutine("WaitEndingCoroutine", parameters.Get<System.Action>("onComplete", null));
	}

	private IEnumerator WaitEndingCoroutine(System.Action onComplete)
	{
		yield return new WaitForSeconds(2f + 0.5f);

		InterfaceManager.CloseInterface(this);
		GeneralUtils.Invoke(ref onComplete, true);
	}
}
