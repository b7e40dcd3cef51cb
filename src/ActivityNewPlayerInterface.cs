/*
 * Page where the player types a code to redeem a new-player present. Showing the page resets it to
 * the input panel. OnReceivePresent sends the code; on failure, ShowError swaps to an error panel
 * with a localized message until OnAcceptError swaps back. On success, the page only shows a
 * confirmation box.
 */
using System.Collections;

using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Context.DataCommunication;

public class ActivityNewPlayerInterface : InterfacePage
{
    public GameObject inputObject;
    public GameObject errorObject;

    public UILabel errorLabel;
    public UIInput inputCode;

    #region InterfacePage
    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // The same localized text serves as the input placeholder and as the prompt shown when the
        // field is empty.
        inputCode.defaultText = Localization.Localize("UI_ACTIVITY_NEWPRESENT");
        NGUITools.SetActiveSelf(errorObject, false);
        NGUITools.SetActiveSelf(inputObject, true);
    }
    #endregion

    #region Messages
    private void OnReceivePresent()
    {
        // An empty code is never sent; the prompt box is shown instead.
        if (string.IsNullOrEmpty(inputCode.value))
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_ACTIVITY_NEWPRESENT"), MESSAGE_BOX_TYPE.OK, null);
            return;
        }

        TSingleton<DataCommunicationManager>._Get.SendGetNewPlayerPresent(
            HashParameters.Build(
            "CDKey", inputCode.value,
            "onFailed", new System.Action<System.Collections.Hashtable>((Hashtable message) =>
            {
                // A missing "errorno" reads as 0 before the cast to HTTP_MSG_ERROR.
                HTTP_MSG_ERROR error = (HTTP_MSG_ERROR)HashParameters.Get<int>(message, "errorno", 0);
                ShowError(error);
            })
            ,
            "onSuccess", new System.Action<System.Collections.Hashtable>((Hashtable message) =>
            {
                InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_ACTIVITY_NEWPRESENT_SUCCESS"), MESSAGE_BOX_TYPE.OK, null);
            })));
    }

    private void OnAcceptError()
    {
        NGUITools.SetActiveSelf(errorObject, false);
        NGUITools.SetActiveSelf(inputObject, true);
    }

    #endregion

    private void ShowError(HTTP_MSG_ERROR error)
    {
        NGUITools.SetActiveSelf(errorObject, true);
        NGUITools.SetActiveSelf(inputObject, false);
        // The enum member's name is used as the localization key.
        GameLayerInterface.SetLabelText(errorLabel, Localization.Localize(error.ToString()));
    }
}
