/*
 * Chat screen and its helpers. ChatInterface keeps a grid of ChatGridItem rows, fed through the
 * Add.Chat event once a one-frame startup gate opens. Each message is drawn by a MixLabel that
 * uses shared label and sprite pools and one ChatLinkSource. ChannelWindow lets the player pick a
 * channel group, then a channel, and sends the switch to ChatManager. ChatLinkSource parses
 * message links: equipment links get tooltips, actor links route back through
 * Activate.CharacterWindow, and player links jump to that player's lobby.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Game.Context;
using Game.Context.Chat;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 频道选择对话框
/// </summary>
public class ChannelWindow : InterfaceWindow
{
	public UIScrollViewEx channelGroupView;
	public UIScrollViewEx channelView;
	public UIGridEx channelGroupGrid;
	public UIGridEx channelGrid;

	/// <summary>
	/// Group picked last in the group grid. OnFillChannelGrid and OnSelectChannel read it to turn a
	/// row index into a channel number.
	/// </summary>
	private int channelGroup;

	protected override void BeforeStart()
	{
		base.BeforeStart();

		channelGrid._GridItemPrefab = "GUI/Widget/ChannelGridItem";
		channelGrid._OnFillGridItem = OnFillChannelGrid;

		channelGroupGrid._GridItemPrefab = "GUI/Widget/ChannelGroupGridItem";
		channelGroupGrid._OnFillGridItem = OnFillChannelGroupGrid;
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		channelGroupGrid.Create(channelGroupView, Constant._Max_Channel_Group);
		channelGroupGrid.NotifyItemSelected(0);	// 显示0位置的频道
	}

	private void OnFillChannelGrid(UIGridItem gridItem)
	{
		ChannelGridItem channelGridItem = gridItem.GetComponent<ChannelGridItem>();
		gridItem._OnSelect = OnSelectChannel;
		// The row index is kept as userData because the select callback receives that object,
		// which OnSelectChannel casts back to int.
		gridItem.userData = gridItem.index;
		channelGridItem.SetChannel(channelGroup, gridItem.index);
	}

	private void OnFillChannelGroupGrid(UIGridItem gridItem)
	{
		ChannelGroupGridItem channelGroupGridItem = gridItem.GetComponent<ChannelGroupGridItem>();
		gridItem._OnSelect = OnSelectChannelGroup;
		gridItem.userData = gridItem.index;
		channelGroupGridItem.SetChannelGroup(gridItem.index);
	}

	private void OnSelectChannel(object obj)
	{
		// Channel numbers run across groups and are sent one-based. With, say, 10 channels per
		// group, group 1 row 3 gives 1*10+3 = 13 and sends 14.
		int backValue = channelGroup * Constant._Max_Channel_PerGroup + (int)obj;
		TSingleton<ChatManager>._Get.SendSwitchChannel(backValue + 1);
		Show(false);
	}

	private void OnSelectChannelGroup(object obj)
	{
		channelGroup = (int)obj;
		// The last group may be partial. With, say, 10 per group and 25 channels, group 2 gives
		// maxCount 30, totalCount 25 and 10-(30-25) = 5 rows, while full groups get all 10.
		int maxCount = (channelGroup + 1) * Constant._Max_Channel_PerGroup;
		int totalCount = Mathf.Min(maxCount, Constant._Max_Channels);
		int channelCount = Constant._Max_Channel_PerGroup - (maxCount - totalCount);
		channelGrid.Create(channelView, channelCount);
	}
}

/// <summary>
/// 聊天角色预览窗口
/// </summary>
public class ChatCharacterWindow : InterfaceWindow
{
	public CharacterViewer characterViewer;
	public ImageGrouper skillGrouper;
	public UISprite[] skillSprites;
	public UILabel nameLabel;

	public void LoadActor(ActorData actorData)
	{
		characterViewer.LoadCharacter(actorData.RolePID, true);
		GameLayerInterface.SetLabelText(nameLabel, actorData.RoleName);
	}
}

/// <summary>
/// 聊天信息Grid项
/// </summary>
public class ChatGridItem : MonoExtension
{
	public MixLabel messageLabel;
	public UIWidget widget;

	protected override void OnAwake()
	{
		base.OnAwake();

		messageLabel._FontSize = Constant._Min_ChatFontSize;
		messageLabel._MaxSpriteSize = 48;
		messageLabel._UnderlineColor = "[ff0000]";
		messageLabel._LinkDepth = widget.depth + 1;
	}

	public void Clear()
	{
		messageLabel.Clear();
	}

	public void SetPool(Queue<UILabel> labelPool, Queue<UISprite> spritePool)
	{
		messageLabel._LabelPool = labelPool;
		messageLabel._SpritePool = spritePool;
	}

	public void SetFont(Font labelFont)
	{
		messageLabel._LabelFont = labelFont;
	}

	public void SetLinkSource(HyperLinkSource linkSource)
	{
		messageLabel._HyperLinkSource = linkSource;
	}

	/// <summary>
	/// SetText returns the text height and gives the full height through its out value. The label
	/// moves down by half the text height, so 40 gives y = -20. The row widget then takes the
	/// floored full height, so 57.6 gives 57, before the caller recalculates the grid bounds.
	/// </summary>
	public void FillChatMessage(string chatMessage)
	{
		float totalHeight = 0f;
		float textHeight = messageLabel.SetText(chatMessage, out totalHeight);

		Vector3 position = messageLabel._CachedTransform.localPosition;
		position.y = -textHeight * 0.5f;
		messageLabel._CachedTransform.localPosition = position;

		widget.height = Mathf.FloorToInt(totalHeight);
	}
}

/// <summary>
/// 聊天界面
/// </summary>
public class ChatInterface : InterfacePage
{
	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;
	public UIInput messageInput;

	public UILabel channelLabel;
	public UILabel channelLabel2;

	public Font labelFont;

	public InterfaceWindow channelWindow;

	/// <summary>
	/// One label pool and one sprite pool are handed to every row's MixLabel, so all rows draw from
	/// the same pools.
	/// </summary>
	private Queue<UILabel> labelPool;
	private Queue<UISprite> spritePool;
	private ChatLinkSource chatLinkSource;

	/// <summary>
	/// Reset to false in BeforeStart; the Add.Chat handler drops incoming events while it is false.
	/// </summary>
	private bool isValid = false;

	protected override void BeforeStart()
	{
		base.BeforeStart();

		itemGrid._GridItemPrefab = "GUI/Widget/ChatGridItem";
		itemGrid._GridType = GRID_TYPE.NORMAL;
		itemGrid._ExtraItemCount = 10;
		itemGrid.cellHeight = Constant._Min_ChatFontSize;
		itemGrid.Create(scrollView, 40, false);
		chatLinkSource = new ChatLinkSource();
		isValid = false;
		labelPool = new Queue<UILabel>();
		spritePool = new Queue<UISprite>();

		// Activate.CharacterWindow is raised by ChatLinkSource actor links, and Enable.ChatLink
		// reconfigures that link source.
		RegisterEventHandler("Enable.ChatLink", EnableChatLink);
		RegisterEventHandler("Activate.CharacterWindow", ActivateCharacterWindow);
		RegisterEventHandler("Refresh.Channel", RefreshChannel);
		RegisterEventHandler("Add.Chat", AddChat);
	}

	public override void OnPrepareShowInterface()
	{
		base.OnPrepareShowInterface();

		// Channel labels show only while ChatManager reports a connection; RefreshChannel turns
		// them on once a channel number is known.
		NGUITools.SetActiveSelf(channelLabel.cachedGameObject, TSingleton<ChatManager>._Get._IsConnected);
		NGUITools.SetActiveSelf(channelLabel2.cachedGameObject, TSingleton<ChatManager>._Get._IsConnected);

		// Assignment replaces whatever failure handler ChatManager held before.
		TSingleton<ChatManager>._Get._OnChatFailed = (string error) => {
			TSingleton<ChatManager>._Get.AddChatMessage(error);	// 将错误信息添加到聊天对话框
		};

		if (TSingleton<ChatManager>._Get._IsConnected)
		{
			RefreshChannel(HashParameters.Build(
				"channel", TSingleton<ChatManager>._Get._CurrentChannel));
		}
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		// Paired with the removal and Close in OnHideInterface, so each show adds the submit
		// handler and opens the session once, and each hide undoes both.
		EventDelegate.Add(messageInput.onSubmit, OnSubmit);
		TSingleton<ChatManager>._Get.Open();
		StartCoroutine("ValidateRoutine");
	}

	public override void OnHideInterface()
	{
		EventDelegate.Remove(messageInput.onSubmit, OnSubmit);
		TSingleton<ChatManager>._Get.Close();

		base.OnHideInterface();
	}

	private void OnSubmit()
	{
		if (string.IsNullOrEmpty(messageInput.value)) { return; }

		TSingleton<ChatManager>._Get.SendChatMessage(messageInput.text);
		messageInput.value = string.Empty;
	}

	private void OnSelectChannel()
	{
		channelWindow.Show(true);
	}

	private void RefreshChannel(HashParameters parameters)
	{
		// A missing channel key falls back to 0, and the same text goes to both labels.
		int backValue = parameters.Get<int>("channel", 0);

		NGUITools.SetActiveSelf(channelLabel.cachedGameObject, true);
		SetLabelText(channelLabel, string.Format(
			Localization.Localize("UI_CHAT_CHANNEL"), backValue));

		NGUITools.SetActiveSelf(channelLabel2.cachedGameObject, true);
		SetLabelText(channelLabel2, string.Format(
			Localization.Localize("UI_CHAT_CHANNEL"), backValue));
	}

	/// <summary>
	/// 激活角色预览界面
	/// </summary>
	/// <param name="parameters"></param>
	private void ActivateCharacterWindow(HashParameters parameters)
	{
		// Despite the event name, this opens ItemPreviewInterface and asks it to preview the actor
		// as a hero by ID.
		uint id = parameters.Get<uint>("actorID", 0);
		ActorData actorData = TSingleton<DataManager>._Get.GetActorData(id);

		InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
		InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build("type", ITEM_PREVIEW_TYPE.HERO, "ID", id));
	}

	private void AddChat(HashParameters parameters)
	{
		// Events arriving before the gate opens are dropped here; ValidateRoutine replays the
		// queued ones later.
		if (!isValid) { return; }

		ChatMessageItem messageItem = parameters.Get<ChatMessageItem>("chat", null);
		AddChat(messageItem);
	}

	private void EnableChatLink(HashParameters parameters)
	{
		if (chatLinkSource != null)
		{
			chatLinkSource.Translate(parameters);
		}
	}

	private void AddChat(ChatMessageItem messageItem)
	{
		if (messageItem == null || string.IsNullOrEmpty(messageItem.message)) { return; }

		// Each new row is cleared and given the shared pools, font and link source before its text
		// is set, so the MixLabel has them when SetText runs. RecalcBounds then updates the grid
		// for the new row height.
		UIGridItem gridItem = itemGrid.AddGridItem(true, true);
		ChatGridItem chatItem = gridItem.GetComponent<ChatGridItem>();
		chatItem.Clear();
		chatItem.SetPool(labelPool, spritePool);
		chatItem.SetFont(labelFont);
		chatItem.SetLinkSource(chatLinkSource);
		chatItem.FillChatMessage(messageItem.message);
		itemGrid.RecalcBounds();
	}

	/// <summary>
	/// 帧结束后设置为有效，保证场景初始化时不接受任何聊天信息
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ValidateRoutine()
	{
		yield return new WaitForEndOfFrame();
		isValid = true;

		// 新建界面时可能有残留的聊天信息
		for (int i = 0; i < TSingleton<ChatManager>._Get._ChatMessageQueue.Count; i++)
		{
			// Queued messages go through the same AddChat as live ones, so null or empty entries
			// are skipped.
			AddChat(TSingleton<ChatManager>._Get._ChatMessageQueue[i]);
		}
	}
}

/// <summary>
/// 聊天超链接处理
/// </summary>
public class ChatLinkSource : HyperLinkSource
{
	/// <summary>
	/// Reused across player links; each jump overwrites its account and role name.
	/// </summary>
	private Game.Context.Friend.PlayerData viewHouseData;
	private bool _EnableLinkActor = true;
	private bool _EnableLinkPlayer = true;

	public override void PrepareLink(HyperLink hyperLink, string val)
	{
		base.PrepareLink(hyperLink, val);
		// Any earlier TipsSource is stripped first, so only EQUIPMENT links end up with a tooltip.
		UnityUtils.RemoveComponents<TipsSource>(hyperLink._CachedGameObject);

		// Link values are comma-separated with the type code first. EQUIPMENT and ACTOR take an ID
		// next, and PLAYER takes the account and then the role name.
		string[] args = Regex.Split(val, ",");
		CHAT_LINK_TYPE linkType = (CHAT_LINK_TYPE)System.Convert.ToByte(args[0]);
		switch (linkType)
		{
			case CHAT_LINK_TYPE.EQUIPMENT:
				uint equipID = GeneralUtils.ToUint(args[1]);
				EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(equipID);
				TipsSource tipsSource = UnityUtils.AddComponent<TipsSource>(hyperLink._CachedGameObject, false);
				tipsSource._TipAnchor = TIP_ANCHOR.RIGHT;
				tipsSource._TipDirection = TIP_DIRECTION.RIGHT;
				tipsSource._SourceBounds = hyperLink.GetComponent<BoxCollider>();
				GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
				break;
		}
	}

	protected override void OnLinkTo(HyperLink hyperLink, string val)
	{
		string[] args = Regex.Split(val, ",");
		CHAT_LINK_TYPE linkType = (CHAT_LINK_TYPE)System.Convert.ToByte(args[0]);
		switch (linkType)
		{
			case CHAT_LINK_TYPE.ACTOR:
				if (_EnableLinkActor)
				{
					uint actorID = GeneralUtils.ToUint(args[1]);
					OnLinkToActor(actorID);
				}
				break;
			case CHAT_LINK_TYPE.PLAYER:
				if (_EnableLinkPlayer)
				{
					OnLinkToPlayer(args[1], args[2]);
				}
				break;
		}
	}

	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);
		// Keys left out keep the current setting, since the current value is passed as the
		// default.
		_EnableLinkActor = parameters.Get<bool>("enableActor", _EnableLinkActor);
		_EnableLinkPlayer = parameters.Get<bool>("enablePlayer", _EnableLinkPlayer);
	}

	private void OnLinkToActor(uint actorID)
	{
		// Raised as an event so ChatInterface, which registered the handler, opens the preview.
		InterfaceManager.DispatchEvent("Activate.CharacterWindow", HashParameters.Build("actorID", actorID));
	}

	/// <summary>
	/// 跳转到其他玩家的大厅
	/// </summary>
	private void OnLinkToPlayer(string account, string roleName)
	{
		if (viewHouseData == null)
		{
			viewHouseData = new Game.Context.Friend.PlayerData();
		}

		viewHouseData.account = account;
		viewHouseData.roleName = roleName;

		// The player data is registered before the lobby is toggled on, chat is closed in between,
		// and Refresh.Lobby is sent last.
		InterfaceManager.RegisterVariable<LobbyInterface>("character", viewHouseData);
		InterfaceManager.CloseInterface<ChatInterface>();
		InterfaceManager.ToggleInterface<LobbyInterface>(true);
		InterfaceManager.DispatchEvent("Refresh.Lobby", null);
	}
}
