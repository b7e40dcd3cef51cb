/*
 * Keeps one scene-wide MessageContainer reachable through _Get and passes message requests on to
 * its MessageBox and HUDText. _Get returns the cached instance, or else searches the scene, or
 * else creates one through UnityUtils.LoadGenerate. OnAwake also claims the slot, so the instance
 * that awoke last wins. OnStart must run before any ShowMessageBox call, because it fills missing
 * references from the container's own transform, initialises the box and hides it.
 */
using UnityEngine;
using System;
using Game.Context;
using Game.Extension;
using Game.Extension.Utils;


public class MessageContainer : MonoExtension
{
    private static MessageContainer singleton = null;

    public MessageBox messageBox = null;

    public HUDText messageText = null;

    public static MessageContainer _Get
    {
        get
        {
            if (null == singleton)
            {
                singleton = UnityEngine.Object.FindObjectOfType<MessageContainer>();
            }
            if (null == singleton)
            {
                singleton = UnityUtils.LoadGenerate<MessageContainer>(string.Empty);
            }

            return singleton;
        }
    }

    protected override void OnAwake()
    {
        singleton = this;
    }

    protected override void OnStart()
    {
        if (null == messageBox)
        {
            messageBox = UnityUtils.GetComponent<MessageBox>(_CachedTransform);
        }
        if (null == messageText)
        {
            messageText = UnityUtils.GetComponent<HUDText>(this._CachedTransform);
        }

        messageBox.Init();
        NGUITools.SetActive(messageBox.gameObject, false);
    }

    public void ShowMessageBox(string text, string confirmText, string cancelText, Action<bool> callback)
    {
        messageBox.Show(text, confirmText, cancelText, callback);
    }

    public void ShowMessageBox(string text, string okText, Action<bool> callback)
    {
        messageBox.Show(text, okText, callback);
    }

    public void ShowMessageText(string text)
    {
        // The text sits between the colour prefix and NGUI's "[-]", which closes that colour so it
        // does not run into later text.
        messageText.Add(Constant._HexColor_BlackGold + text + "[-]", Color.white, 1.0f);
    }
}
