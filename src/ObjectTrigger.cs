/*
 * Makes its GameObject a trigger collider tagged as a trigger. Each time a collider whose tag
 * equals targetTag enters, it passes the parameter stored by Init to the callback.
 */
using System;
using UnityEngine;
using Game.Context;
using Game.Extension.Utils;

/// <summary>
/// 普通物件的触发器
/// 触发器会主动激活一个回调
/// </summary>
public class ObjectTrigger : ObjectInstance
{
    //触发类型
    public TRIGGER_TYPE type;
    //设置吸引的标签（注意需要在inspector采用Trigger的标签类型，采用Actor的话会会触发多次）
    public string targetTag;
    //发送参数
    private System.Object param;
    //触发回调事件
    private Action<System.Object> callback;

    public void Init(TRIGGER_TYPE type, string targetTag, System.Object param, Action<System.Object> triggerCallback)
    {
        this.type = type;
        this.targetTag = targetTag;
        this.param = param;
        this.callback = triggerCallback;
    }

    protected override void OnAwake()
    {
        Collider collider = UnityUtils.AddComponent<Collider>(_CachedGameObject, false);
        collider.isTrigger = true;
        // The object is tagged as a trigger as soon as it wakes, before Init supplies the target
        // tag.
        gameObject.tag = Constant._Tag_Trigger;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (GeneralUtils.IsStringEqual(collider.tag, targetTag))
        {
            // The callback fires on every matching entry, not only the first.
            GeneralUtils.Invoke<System.Object>(ref callback, param, true);
        }
    }
}
