/*
 * Runs modal message boxes and floating HUD text on a page that InterfaceManager manages. Every
 * show call first makes the page visible with a scale tween. For boxes it then stores the caller's
 * Func in the shared func field and hands HandleEvent to the MessageBox, so the box's answer comes
 * back through HandleEvent, which decides whether the page stays open. The page also takes part in
 * the shop tutorial: showing it asks the guide for its next step, and hiding it unregisters it
 * from the guide.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;


public class MessageInterface : InterfacePage, IGuideObject
{
    public MessageBox messageBox = null;

    public HUDText messageText = null;
    
    private System.Action<bool> callBack = null;

    /// <summary>
    /// Set by every ShowMessageBox overload and read by HandleEvent; a later call overwrites it, so
    /// only the latest box's callback is invoked.
    /// </summary>
    private System.Func<bool, bool> func = null;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // Init runs once, before the first show, so the box is ready when a ShowMessageBox
        // overload first uses it.
        if (null != messageBox)
        { 
            messageBox.Init(); 
        }
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();
        this.CheckGuide();
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();

        // The listener is removed only when the guide page is loaded, so a hidden page is no
        // longer asked about guide steps.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
            guidewindow.RemoveGuideListener(this);
        }
    }

    public void ShowMessageBox(string text, string confirmText, string cancelText, System.Func<bool, bool> callback)
    {
        InterfaceManager.ShowInterface<MessageInterface, TweenScaleShowEffect>(true);

        this.func = callback;
        messageBox.Show(text, confirmText, cancelText, this.HandleEvent);
    }

    public void ShowMessageBox(string text, string okText, System.Func<bool, bool> callback)
    {
        InterfaceManager.ShowInterface<MessageInterface, TweenScaleShowEffect>(true);

        this.func = callback;
        messageBox.Show(text, okText, this.HandleEvent);
    }

    public void ShowMessageBox(string title, string content, MESSAGE_BOX_TYPE type, System.Func<bool, bool> callback)
    {
        InterfaceManager.ShowInterface<MessageInterface, TweenScaleShowEffect>(true);

        this.func = callback;
        messageBox.Show(title, content, type, this.HandleEvent);
    }

    /// <summary>
    /// Overload with no title: it passes string.Empty as the title, and the callback may be left
    /// out.
    /// </summary>
    public void ShowMessageBox(string content, MESSAGE_BOX_TYPE type, System.Func<bool, bool> callback = null)
    {
        this.ShowMessageBox(string.Empty, content, type, callback);
    }

    public void ShowMessageText(string text)
    {
        InterfaceManager.ShowInterface<MessageInterface, TweenScaleShowEffect>(true);

        messageText.Add(Constant._HexColor_BlackGold + text + "[-]", Color.white, 1.0f);
    }

    /// <summary>
    /// The callback returns true to close the page; with no callback the page closes. Its result
    /// is negated because ShowInterface takes whether to show.
    /// </summary>
    private void HandleEvent(bool result)
    {
        bool needClose = true;
        if (null != this.func)
        {
            needClose = this.func(result);
        }

        InterfaceManager.ShowInterface<MessageInterface, TweenScaleShowEffect>(!needClose);
    }

    #region Delegation

    public void CheckGuide()
    {
        // Only the shop tutorial has steps on this page; any other tutorial id leaves the guide
        // untouched.
        if (CoreContext._Get._TutorialId != TUTORIAL_ID.SHOP)
            return;

        GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
        guidewindow.MoveToFront();
        guidewindow.ShowNextGuide(this);
    }

    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_BUY_ACTOR_200_SURE:
                {
                    GuideInterface guidewindow = InterfaceManager.GetInterface<GuideInterface>();
                    // Points the guide at the box's confirm button for this step.
                    guidewindow.ShowPointer(false, this.messageBox.confirmButton.transform.position);
                }
                break;

            default:
                break;
        }
    }

    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_BUY_ACTOR_200_SURE:
                {
                    // Finishing the step triggers the confirm button's OnClick by name, so the box
                    // reacts as it would to a real click.
                    UnityUtils.Call(this.messageBox.confirmButton.gameObject, "OnClick");
                }
                break;

            default:
                break;
        }
    }

    #endregion
}
