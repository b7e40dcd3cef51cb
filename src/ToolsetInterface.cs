/*
 * A permanent page that hosts several small widgets: a tip box and a slide box created at start
 * under the first child of the root UI camera, a chat notice bar, a queued marquee line and a
 * floating label effect. Event handlers registered in BeforeStart feed each widget. UpdateRoutine
 * runs while the page is shown, ticking every two seconds to start the next marquee entry and to
 * count down the notice timer. Marquee entries play one at a time, since isRunning blocks the next
 * until the current tween completes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Game;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 小工具界面
/// <para>封装多个小解没，使它们都统一现实在这个界面内。</para>
/// <para>小工具包括：聊天、通知、提示框 等</para>
/// </summary>
public class ToolsetInterface : InterfacePage
{
    /// <summary>
    /// Seconds a chat notice stays visible; it is counted down in steps of 2.
    /// </summary>
    int             HIDE_WHEN_NO_SECONDS    = 10;       // 无信息时隐藏消息的时间

    public UILabel      notifyLabel;                    // 通知信息
    public UISprite     notifySprite;

    public GameObject   runNotifyObject;               // 跑马灯信息
    public UILabel      runNotifyLabel;


    bool                forceHide               = false;    // 强制隐藏，首次进入时显示，退出游戏界面时清除

    // ----------------------------------------------------
    InterfaceTips       tips;

    InterfaceSlide      slide;

    // 通知
    int                 leftSeconds             = 0;   

    // 跑马灯
    bool                isRunning               = false;

    Queue<string>       runInfoQueue;

    public LabelStyle_1 labelStyle1;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        NGUITools.SetActiveSelf(this.runNotifyObject, false);
        NGUITools.SetActiveSelf(this.notifySprite.cachedGameObject, false);

        this.runInfoQueue       = new Queue<string>();

        RegisterEventHandler("Add.Slide"                            , AddSlide);
        RegisterEventHandler("Add.LabelEffect"                      , AddLabelEffect);
        RegisterEventHandler("Add.Chat",AddChat);
        RegisterEventHandler("Add.Run",AddRun);

        RegisterEventHandler("Notify.LevelLoaded", NotifyLevelLoaded);

        // 添加提示框
        this.tips       = UnityUtils.LoadGenerate<InterfaceTips>("GUI/Widget/InterfaceTips");
        // Both widgets are parented to the camera's first child, so rootUICamera must have at
        // least one child.
        this.tips._CachedTransform.parent           = this.rootUICamera.transform.GetChild(0);
        this.tips._CachedTransform.localPosition    = Vector3.zero;
        this.tips._CachedTransform.localScale       = Vector3.one;
        // The tip box starts hidden until ShowTips is called.
        this.tips.HideTips();

        // 添加滑动提示框
        this.slide      = UnityUtils.LoadGenerate<InterfaceSlide>("GUI/Widget/InterfaceSlide");
        this.slide._CachedTransform.parent          = this.rootUICamera.transform.GetChild(0);
        this.slide._CachedTransform.localPosition   = Vector3.zero;
        this.slide._CachedTransform.localScale      = Vector3.one;

        this.slide.anchor.uiCamera                  = this.rootUICamera.cachedCamera;
    }

    public override bool IsPermanent() { return true;  }

    public override void OnShowInterface()
    {
        this.forceHide  = false;
        // Started by name so that StopCoroutine with the same name in OnHideInterface can stop it.
        StartCoroutine("UpdateRoutine");
        base.OnShowInterface();
    }

    public override void OnHideInterface()
    {
        StopCoroutine("UpdateRoutine");
        this.forceHide = true;
        this.HideTips();
        base.OnHideInterface();
    }

    public void QueueSlide(string title, string content)
    {
        this.slide.ShowSlide(title, content);
    }

    public override bool ShowTips(TipsSource tipSource, Transform source)
    {
        // An empty tip text returns false and leaves any current tip as it is.
        if (string.IsNullOrEmpty(tipSource._Tips))
        {
            return false;
        }

        // The page's own transform is the parent used to convert the tip's position.
        this.tips.ShowTips(this._CachedTransform, tipSource);
        return true;
    }

    public override void HideTips()
    {
        this.tips.HideTips();
    }
    
    /// <summary>
    /// 添加滑动提示框消息
    /// </summary>
    void AddSlide(HashParameters parameter)
    {
        QueueSlide(parameter.Get<string>("title", string.Empty), parameter.Get<string>("content", string.Empty));
    }

    // ------------------------- 通知 ---------------------------------
    void AddChat(HashParameters parameters)
    {
        ChatMessageItem item = parameters.Get<ChatMessageItem>("chat", null);

        // No notice is shown for a null item or while the chat interface is open; an empty message
        // is skipped below.
        if (item == null || InterfaceManager.IsInterfaceShown<ChatInterface>())
        {
            return;
        }

        if (string.IsNullOrEmpty(item.pureMessage))
        {
            return;
        }

        // Resets the timer, so a notice stays up for five 2-second ticks (10, 8, 6, 4, 2) and is
        // hidden on the tick after it reaches 0.
        this.leftSeconds = HIDE_WHEN_NO_SECONDS;
        GameLayerInterface.SetLabelText(this.notifyLabel, item.pureMessage);

        AdjustNotifySpriteWidth();
    }

    // --------------------- 跑马灯 --------------------
    void AddRun(HashParameters parameters)
    {
        string content = parameters.Get<string>("content", string.Empty);

        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        // Recreates the queue if it is null, so an entry can still be added before BeforeStart has
        // created it.
        if (this.runInfoQueue == null)
        {
            this.runInfoQueue   = new Queue<string>();
        }

        this.runInfoQueue.Enqueue(content);
    }

    // ------------------ 标签效果 ----------------------
    void AddLabelEffect(HashParameters parameter)
    {
        // MAX works as "no effect": a missing or MAX effect returns without showing anything.
        LABEL_EFFECTS   effects     = parameter.Get<LABEL_EFFECTS>("effect", LABEL_EFFECTS.MAX);

        if (effects == LABEL_EFFECTS.MAX)
        {
            return;
        }

        // ----------------------------------------------------
        Vector3 point   = parameter.Get<Vector3>("point", Vector3.zero);

        // A zero point keeps the label where it is; otherwise point plus offset is read as
        // viewport coordinates and turned into a world position.
        if (point != Vector3.zero)
        {
            Vector3 offset  = parameter.Get<Vector3>("offset", Vector3.zero);
            this.labelStyle1._CachedTransform.position = this.rootUICamera.cachedCamera.ViewportToWorldPoint(point + offset);
        }

        this.labelStyle1.SetText(parameter.Get<string>("text", string.Empty));
    }

    // ------------------- 事件（游戏逻辑或其它所有部分过来的事件）----------------
    void NotifyLevelLoaded(HashParameters parameters)
    {
        // The slide is hidden only when "changed" is true.
        bool changed  = parameters.Get<bool>("changed", false);

        if (!changed)
        {
            return;
        }

        this.slide.HideSlide();
    }

    // ------------------- 通知 ------------------------
    // 调整背景图片的宽度
    void AdjustNotifySpriteWidth()
    {
        // The background is 8 wider than the printed text, and the label is shifted left by half
        // of it, e.g. text 200 gives width 208 and x -104.
        this.notifySprite.width = (int)this.notifyLabel.printedSize.x + 8;
        this.notifyLabel.cachedTransform.localPosition = Vector3.left * this.notifySprite.width * 0.5f;
    }

    // ----------------------运行时携程------------------------
    IEnumerator UpdateRoutine()
    {
        while (true)
        {
            // 跑马灯
            if (!isRunning && this.runInfoQueue != null && this.runInfoQueue.Count > 0)
            {
                string currentInfo          = this.runInfoQueue.Dequeue();
                NGUITools.SetActiveSelf(this.runNotifyObject, true);
                GameLayerInterface.SetLabelText(this.runNotifyLabel, currentInfo);

                float clipWidth     = 600.0f;

                float halfClipWidth = clipWidth * 0.5f;

                // Half the label width plus half the 600 clip width, e.g. a 400-wide label gets
                // offset 500 and travels from +500 to -500.
                float offset    = this.runNotifyLabel.width * 0.5f + halfClipWidth;

                // Duration scales with label width at 20 per 600, e.g. 400 wide gives about 13.33.
                float lastTime  = this.runNotifyLabel.width * (20.0f / clipWidth);
   
                this.isRunning  = true;

                // 运行效果

                TweenMoveShowEffect effect      = Interface.AddEffect<TweenMoveShowEffect>(this.runNotifyLabel.cachedGameObject, true, (obj) =>
                {
                    // The completion callback hides the marquee and clears isRunning so the next
                    // queued entry can start.
                    NGUITools.SetActiveSelf(this.runNotifyObject, false);
                    this.isRunning                  = false;

                }, (parameter) =>
                {
                    // The setup callback fills in the tween's path and duration before it runs.
                    TweenMoveShowEffect fx = parameter as TweenMoveShowEffect;
                    fx._MoveFrom                = Vector3.right * offset;
                    fx._MoveTo                  = Vector3.left  * offset;
                    fx._LastTime                = lastTime;
                });
            }

            // The loop ticks every 2 seconds, so a queued entry can wait up to 2 seconds before it
            // starts.
            yield return new WaitForSeconds(2);

            if (leftSeconds > 0)
            {
                // Subtracts 2 to match the 2-second wait above.
                leftSeconds -= 2;
                NGUITools.SetActiveSelf(this.notifySprite.cachedGameObject, true);
                AdjustNotifySpriteWidth();
            }
            else
            {
                NGUITools.SetActiveSelf(this.notifySprite.cachedGameObject, false);
            }
        }
    }
}
