/*
 * Runs step-by-step tutorials. TutorialDataSet is loaded once from a text asset, a tutorial is
 * picked by ID, and each step shows a dialog, bubble, tip, pointer or highlight circle, some over
 * the back sprite. Guide objects register as listeners and are told when each step starts and
 * ends. The step index lives on the page and is advanced by ShowNextGuide, or by OnNextTutorial
 * when a step allows auto-advance. Running past the last step closes the page.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class GuideInterface : InterfacePage
{
    public UISprite backSprite;
    public GameObject pointerGameObject;
    public UISprite circle;
    public UISprite finger;
    public GameObject dialogGameObject;
    public UILabel dialogLabel;
    public GameObject tipGameObject;
    public UILabel tipLabel;
    public GameObject bubbleGameObject;
    public UILabel bubbleLabel;

    /// <summary>
    /// Parsed tutorials, filled once by EnsureGuideData and kept for the page's life.
    /// </summary>
    private TutorialDataSet dataSet;
    /// <summary>
    /// Current tutorial, read for stepCount and steps by every step call, so
    /// ShowGuide(IGuideObject, ...) must run before the index-only overloads.
    /// </summary>
    private TutorialData data;
    /// <summary>
    /// Created on first add; cleared and trimmed when the page hides.
    /// </summary>
    private List<IGuideObject> guideListener;

    protected override void BeforeStart()
    {
        base.BeforeStart();
        EnsureGuideData();
    }

    /// <summary>
    /// Listeners are dropped on hide, so each showing of the page has to register them again.
    /// </summary>
    public override void OnHideInterface()
    {
        base.OnHideInterface();
        if (guideListener != null)
        {
            guideListener.Clear();
            guideListener.TrimExcess();
        }
    }

    public override bool IsPermanent()
    {
        return true;
    }

    private void EnsureGuideData()
    {
        if (dataSet == null)
        {
            TextAsset textAsset = UnityUtils.Load<TextAsset>("Data/Tutorial/Tutorial", false);
            if (null == textAsset)
            {
                Debug.LogError("can NOT load data: " + this.name);
            }

            string text = textAsset.text;
            dataSet = new TutorialDataSet();
            dataSet.Init(text);
        }
    }

    /// <summary>
    /// Rejects an out-of-range start index before touching the listener list. A 3-step tutorial
    /// accepts 0 to 2, and index 3 logs an error and closes.
    /// </summary>
    public void ShowGuide(IGuideObject obj, TUTORIAL_ID id, int index = 0)
    {
        data = dataSet.GetTutorial(id);
        if (index < 0 || data.stepCount <= 0 || data.stepCount <= index)
        {
            Debug.LogError("Invalid tutorial data");
            Close();
            return;
        }

        AddGuideListener(obj);
        ShowGuide(index);
    }

    /// <summary>
    /// Stores the ID in CoreContext first, so ShowGuideFromIndex reads it back as _TutorialId and
    /// starts at step 0.
    /// </summary>
    public void ShowGuideFromId(IGuideObject obj, TUTORIAL_ID id)
    {
        TSingleton<CoreContext>._Get.SetTutorial(id);
        ShowGuideFromIndex(obj, 0);
    }

    public void ShowGuideFromIndex(IGuideObject obj, int index = 0)
    {
        ShowGuide(obj, TSingleton<CoreContext>._Get._TutorialId, index);
    }

    /// <summary>
    /// Written by ShowGuide(int) for a valid step and by the increments in ShowNextGuide and
    /// OnNextTutorial.
    /// </summary>
    public int index { get; private set; }

    public void ShowNextGuide(IGuideObject obj)
    {
        AddGuideListener(obj);
        ShowNextGuide();
    }

    public void ShowNextGuide()
    {
        // The pre-increment moves the property itself, so past the last step it holds stepCount
        // while ShowGuide closes the page.
        ShowGuide(++index);
    }

    public void ShowGuide(int index = 0)
    {
        if (index >= 0 && data.stepCount > 0 && data.stepCount > index)
        {
            this.index = index;
            // Every valid step is marked modal, and HideGuide runs first so nothing from the
            // previous step stays visible.
            this.isModal = true;

            HideGuide();

            TutorialStep tutorialStep = data.steps[index];
            switch (tutorialStep.type)
            {
                case TUTORIAL_TYPE.DIALOG:
                    ShowDialog(tutorialStep.textKey);
                    NGUITools.SetActive(backSprite.gameObject, true);
                    break;
                case TUTORIAL_TYPE.BUBBLE:
                    ShowBubble(tutorialStep.textKey);
                    NGUITools.SetActive(backSprite.gameObject, true);
                    break;
                case TUTORIAL_TYPE.POINTER:
                    Vector3 vec3 = tutorialStep.targetPoint;
                    // A zero target point means this step shows no pointer.
                    if (Vector3.zero != vec3)
                    {
                        ShowPointer(tutorialStep.isInWorld, vec3);
                    }
                    break;
                case TUTORIAL_TYPE.TIP:
                    string val = Localization.Localize(tutorialStep.textKey);
                    ShowTip(val);
                    break;
                case TUTORIAL_TYPE.TIP_FINGER:
                    break;
                case TUTORIAL_TYPE.TIP_POINTER:
                    ShowTip(tutorialStep.textKey);
                    Vector3 vec3_2 = tutorialStep.targetPoint;
                    if (Vector3.zero != vec3_2)
                    {
                        // ShowPointer reads an in-world point as viewport coordinates, so this
                        // step converts through the main camera first. The POINTER case passes the
                        // stored point unchanged.
                        vec3_2 = tutorialStep.isInWorld ? Camera.main.WorldToViewportPoint(vec3_2) : vec3_2;
                        ShowPointer(tutorialStep.isInWorld, vec3_2);
                    }
                    break;
                case TUTORIAL_TYPE.CIRCLE_DIALOG:
                    ShowDialog(tutorialStep.textKey);
                    Vector3 vec3_3 = tutorialStep.targetPoint;
                    if (Vector3.zero != vec3_3)
                    {
                        // ShowCircle converts world to viewport itself when inWorld is true, so it
                        // takes the target point as it is.
                        ShowCircle(tutorialStep.isInWorld, vec3_3);
                    }
                    NGUITools.SetActive(backSprite.gameObject, true);
                    break;
            }
   
		    // 开始监听事件触发
		    SendGuideStart(tutorialStep);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Notifies listeners in the order they were added.
    /// </summary>
    public void SendGuideStart(TutorialStep step)
    {
        if (null != guideListener && guideListener.Count > 0)
        {
            for (int i = 0; i < guideListener.Count; i++)
			{
				// guide object maybe already destroy;
				if (null!=guideListener[i])
					guideListener[i].DoGuideStepStart(step);
            }
        }
    }

    public void SendGuideEnd(TutorialStep step)
    {
        if (null != guideListener && guideListener.Count > 0)
        {
            for (int i = 0; i < guideListener.Count; i++)
			{
				bool isValid = null!=guideListener[i];	// 简单判断
				if(guideListener[i] != null)            // 再次判断
                	guideListener[i].DoGuideStepEnd(step);
			}
        }
    }

    public void AddGuideListener(IGuideObject obj)
    {
        // Null objects are ignored and an object already listed is not added twice, so each
        // listener gets one start call and one end call per step.
        if (obj != null)
        {
            if (null == guideListener)
            {
                guideListener = new List<IGuideObject>();
            }

            if (!guideListener.Contains(obj))
            {
                guideListener.Add(obj);
            }
        }
    }

    public void RemoveGuideListener(IGuideObject obj)
    {
        // TrimExcess after removal shrinks the list's storage to its new count.
        if (obj != null && null != guideListener && guideListener.Count > 0 && guideListener.Contains(obj))
        {
            guideListener.Remove(obj);
            guideListener.TrimExcess();
        }
    }

    public void HideGuide()
    {
        NGUITools.SetActive(backSprite.gameObject, false);
        NGUITools.SetActive(pointerGameObject, false);
        NGUITools.SetActive(dialogGameObject, false);
        NGUITools.SetActive(tipGameObject, false);
        NGUITools.SetActive(bubbleGameObject, false);
    }

    /// <summary>
    /// With inWorld set, vec3 is read as a viewport point and mapped through the UI camera, so
    /// (0.5, 0.5) lands at that camera's view centre. Its z is zeroed. Otherwise vec3 is used as a
    /// world position directly. Circle and finger tweens restart on every call.
    /// </summary>
    public void ShowPointer(bool inWorld, Vector3 vec3)
    {
        NGUITools.SetActive(pointerGameObject, true);

        ActiveTweenerSprite(ref circle, true);
        ActiveTweenerSprite(ref finger, true);

        if (inWorld)
        {
            Vector3 vec = _RootUICamera.cachedCamera.ViewportToWorldPoint(vec3);
            vec.z = 0;
            pointerGameObject.transform.position = vec;
        }
        else
        {
            pointerGameObject.transform.position = vec3;
        }
    }

    /// <summary>
    /// Unlike ShowPointer, the in-world case here starts from a true world point: main camera to
    /// viewport, then UI camera to world, with z zeroed. The finger is hidden so only the circle
    /// shows.
    /// </summary>
    public void ShowCircle(bool inWorld, Vector3 vec3)
    {
        NGUITools.SetActive(pointerGameObject, true);
        NGUITools.SetActive(finger.gameObject, false);
        ActiveTweenerSprite(ref circle, true);

        if (inWorld)
        {
            Vector3 vec = Camera.main.WorldToViewportPoint(vec3);

            vec = _RootUICamera.cachedCamera.ViewportToWorldPoint(vec);
            vec.z = 0;
            pointerGameObject.transform.position = vec;
        }
        else
        {
            pointerGameObject.transform.position = vec3;
        }
    }

    public void ShowDialog(string key)
    {
        NGUITools.SetActive(dialogGameObject, true);
        SetLabelContent(ref dialogLabel, key);
    }

    public void ShowTip(string key)
    {
        NGUITools.SetActive(tipGameObject, true);
        SetLabelContent(ref tipLabel, key);
    }

    public void ShowBubble(string key)
    {
        NGUITools.SetActive(bubbleGameObject, true);
        SetLabelContent(ref bubbleLabel, key);
    }

    public void SetBubblePosition(Vector3 vec3)
    {
        bubbleGameObject.transform.position = vec3;
    }

    public void SetLabelContent(ref UILabel label, string key)
    {
        label.text = Localization.Localize(key);
    }

    /// <summary>
    /// Toggles the object only when its state differs, and on activation restarts the sprite's
    /// tweener from the beginning.
    /// </summary>
    private void ActiveTweenerSprite(ref UISprite sprite, bool active)
    {
        if (active != NGUITools.GetActive(sprite.gameObject))
        {
            NGUITools.SetActive(sprite.gameObject, active);
        }

        if (active)
        {
            UITweener tweener = UnityUtils.GetComponent<UITweener>(sprite.transform);
            if (null != tweener)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }

    /// <summary>
    /// Ends the current step for all listeners. It advances only when the step is marked
    /// autoNextStep; otherwise the page waits with every step widget hidden.
    /// </summary>
    private void OnNextTutorial()
    {
        HideGuide();

        TutorialStep step = data.steps[index];
        SendGuideEnd(step);

        if (step.autoNextStep)
        {
			ShowGuide(++index);
        }
    }
}
