/*
 * Modal message window with three button layouts that share one result callback. Init must run
 * once before use: it tags confirm and ok with true and cancel with false, and routes every click
 * to OnButtonClick, which passes that bool to the callback. Each Show overload sets the text,
 * picks which buttons are visible, adds its callback, then opens the window.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Extension.Utils;
using System.Collections.Generic;

public class MessageBox : InterfaceWindow
{
	public UILabel textLabel;
 	public UILabel titleLable;
	public UILabelButtonEx confirmButton;
	public UILabelButtonEx cancelButton;
	public UILabelButtonEx okButton;
	
	private System.Action<bool> resultCallback;
	
	private Queue<UILabel> labelPool;
	private Queue<UISprite> spritePool;
	
	public void Init()
	{
		confirmButton.param = true;
		confirmButton._ClickListener += OnButtonClick;
        
		okButton.param = true;
		okButton._ClickListener += OnButtonClick;
        cancelButton.param = false;
        cancelButton._ClickListener += OnButtonClick;
	}
	
	private void OnButtonClick(object param)
	{
		// The value is the bool set in Init, so Init must run before any click arrives.
		bool result = (bool)param;
		GeneralUtils.Invoke<bool>(ref resultCallback, result, true);
	}
	
	public void Show(string text, string okText, System.Action<bool> callback)
	{
		textLabel.text = text;
        NGUITools.SetActiveSelf(titleLable.cachedGameObject, false);

		NGUITools.SetActive(confirmButton.gameObject, false);
		NGUITools.SetActive(cancelButton.gameObject, false);
		NGUITools.SetActive(okButton.gameObject, true);
		
		okButton.SetTextContent(okText);
		
		// Uses +=, so the new callback joins any still held in resultCallback rather than
		// replacing it.
		resultCallback += callback;
		
		Show(true);
	}
	
	public void Show(string text, string confirmText, string cancelText, System.Action<bool> callback)
    {
        textLabel.text = text;
        NGUITools.SetActiveSelf(titleLable.cachedGameObject, false);

        NGUITools.SetActive(confirmButton.gameObject, true);
		NGUITools.SetActive(cancelButton.gameObject, true);
		NGUITools.SetActive(okButton.gameObject, false);
		
		confirmButton.SetTextContent(confirmText);
		cancelButton.SetTextContent(cancelText);
        
        resultCallback += callback;
		
		Show(true);
    }

    public void Show(string title, string content, MESSAGE_BOX_TYPE type, System.Action<bool> callback)
    {
        textLabel.text = content;
        titleLable.text = title;
        NGUITools.SetActiveSelf(titleLable.cachedGameObject, true);

        // OKCANCEL shows confirm and cancel, OK shows only ok, and any other type hides all three;
        // button texts keep whatever an earlier call set.
        NGUITools.SetActive(confirmButton.gameObject, type == MESSAGE_BOX_TYPE.OKCANCEL);
		NGUITools.SetActive(cancelButton.gameObject, type == MESSAGE_BOX_TYPE.OKCANCEL);
		NGUITools.SetActive(okButton.gameObject, type == MESSAGE_BOX_TYPE.OK);

        resultCallback += callback;

        Show(true);
    }
}
