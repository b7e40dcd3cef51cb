/*
 * Maps each request name this layer uses onto an HTTP_MSG_ID value. The send code and the reply
 * code may use different names, but they still agree on one number. Each field is a const built
 * from an enum cast, so it is a compile-time constant that callers can use in switch case labels.
 * Renumbering HTTP_MSG_ID changes these ids without any edit here.
 */
using Game.Net.HTTP;

namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Ids of the requests DataCommunicationManager sends. A reply carries the id of its request,
	/// so each id is the HTTP_MSG_ID of the same message; the offline and tutorial servers answer
	/// with these numbers too.
	/// </summary>
	public static class MessageIDDefine
	{
		public const int TCPT_GAMELOGIN_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_LOGIN;				// 10 登录
		public const int TCPT_NEWPLAYERINFO_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_NEWROLE;			// 11 创建角色
		public const int TCPT_ENTERBATTLE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_ENTERSCENE;		// 12 进入关卡
		public const int TCPT_ENTEROVER_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_ENDSCENE;			// 13 通关
		public const int TCPT_TREASUREBOX_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GETLOOT;			// 14 宝箱
		public const int TCPT_LEAVEBATTLE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_LEAVESCENE;		// 15 离开关卡
		public const int TCPT_HEROENHANCE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_STRENGTHEN;		// 16 强化
		public const int TCPT_HEROSYNTHESIS_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_SYNTHESIS;			// 17 合成
		public const int TCPT_CHANGETEAM_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_CHANGETEAM;		// 18 换队员
		public const int TCPT_EQUIPITEM_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_EQUIPEQUIPMENT;	// 19 穿装备
		public const int TCPT_DEALITEM_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_DEALITEM;			// 20 卖出
		/// <summary>
		/// The request's infoType comes from DataCommunicationInfoType; MESSAGE_BOX asks for the
		/// mail list.
		/// </summary>
		public const int TCPT_INFO_CG						= (int)HTTP_MSG_ID.MSG_LOGIC_GETINFO;			// 21 获取信息
		public const int TCPT_ENTERCHALLENGE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_JOINCHALLENGE;		// 22 开始挑战
		public const int TCPT_CHALLENGEOVER_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_ENDCHALLENGE;		// 23 挑战结束
		/// <summary>
		/// The field name and the enum member name differ here, but both refer to this one message;
		/// search by the enum member to trace the reply handling.
		/// </summary>
		public const int TCPT_GETBATTLEREWARD_CG			= (int)HTTP_MSG_ID.MSG_LOGIC_BUYRANDBUFF;		// 24 战斗随机道具
		public const int TCPT_GAMEFRIENDREQUEST_CG			= (int)HTTP_MSG_ID.MSG_LOGIC_INVITEFRIEND;		// 25 好友邀请
		public const int TCPT_ADDGAMEFRIEND_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_AGREEFRIEND;		// 26 同意好友
		public const int TCPT_DELETEGAMEFRIEND_CG			= (int)HTTP_MSG_ID.MSG_LOGIC_DELETEFRIEND;		// 27 删除好友
		public const int TCPT_DELETEFRIENDREQUEST_CG		= (int)HTTP_MSG_ID.MSG_LOGIC_REFUSEFRIEND;		// 28 拒绝好友
		/// <summary>
		/// The request's taskType comes from TCPGetTaskTypeDefine: 0 for daily tasks and
		/// achievements, 1 for bounty tasks.
		/// </summary>
		public const int TCPT_GETTASKREWARD_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_COMPLETETASK;		// 29 领取任务奖励
		public const int TCPT_GETMAILITEM_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_RECEIVEMAIL;		// 30 领取邮件
		public const int TCPT_ASKPLAYERINFO_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_INQUIRYPLAYERINFO;	// 31 查询玩家
		public const int TCPT_GIVEFRIENDSHIPPOINT_CG		= (int)HTTP_MSG_ID.MSG_LOGIC_GIVEFRIENDSHIP;	// 32 赠送友情点
		public const int TCPT_CHANGETEAMNAME_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_SETTEAMNAME;		// 33 队伍名字
		public const int TCPT_SETTEAM_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_SETPLAYTEAM;		// 34 出战队伍
		public const int TCPT_EXPANDLIMIT_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_EXPANDLIMIT;		// 35 扩容
		public const int TCPT_GETRANKREWARD_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GAINRANKPRIZE;		// 36 排行奖励
		public const int TCPT_GETHEROINFO_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GETHEROLIST;		// 37 英雄列表
		public const int TCPT_GETEQUIPINFO_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GETEQUIPLIST;		// 38 装备列表
		/// <summary>
		/// The request's shopType comes from TCPShopTypeDefine, which uses the SHOP_TYPE values for
		/// the normal shop and the black market.
		/// </summary>
		public const int TCPT_MONEYSHOP_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_BUYGOODS;			// 39 购买
		/// <summary>
		/// LEVEL_CARD.LEVELMAX is 30, the highest level a level-up card can reach.
		/// </summary>
		public const int TCPT_CARDLEVELUP_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_USELEVELCARD;		// 40 升级卡
		public const int TCPT_NOTIFY_CG						= (int)HTTP_MSG_ID.MSG_LOGIC_GETNOTIFY;			// 41 通知
		public const int TCPT_NEWPLAYERGUIDECOMPELETE_CG	= (int)HTTP_MSG_ID.MSG_LOGIC_NEWGUID;			// 42 新手引导完成
		public const int TCPT_SIGNAWARD_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_SIGNIN;			// 43 签到(补签)
		/// <summary>
		/// The request's getStep comes from CGRewardTypeDefine; each received step is a bit of
		/// UserRecords._FLStep.
		/// </summary>
		public const int TCPT_GETAWARD_CG					= (int)HTTP_MSG_ID.MSG_LOGIC_GETFLREWARD;		// 44 登录奖励(FLStep)
		/// <summary>
		/// The field name and the enum member name differ here, but both refer to this one message.
		/// </summary>
		public const int TCPT_MONTHCARDSTATE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GETGOLD;			// 45 充值后刷新
		public const int TCPT_GETACTIVITYREWARD_CG			= (int)HTTP_MSG_ID.MSG_LOGIC_GETCCPRIZE;		// 46 充值/消费返利
		/// <summary>
		/// This name has no _CG suffix, unlike most fields here, so a search by that suffix misses
		/// it.
		/// </summary>
		public const int TCPT_GETNEWPLAYER_PRESENT			= (int)HTTP_MSG_ID.MSG_LOGIC_USECDKEY;			// 47 CDKey
		/// <summary>
		/// The request's OperateType is a BOUNTY_TASK_REQUEST_TYPE: 0 takes the task, 1 moves on to
		/// the next one.
		/// </summary>
		public const int TCPT_GETBOUNTYTASK_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_GETTASK;			// 48 悬赏任务(RewardTask)
		public const int TCPT_CHECKBLACKMARKET_CG			= (int)HTTP_MSG_ID.MSG_LOGIC_GETBLACKMARKETEGOODS;	// 49 黑市
		public const int TCPT_GETTASKKNIFE_CG				= (int)HTTP_MSG_ID.MSG_LOGIC_LOGIN_KNIFEREWARD;	// 50 每日小刀
		public const int TCPT_ITEMPIECEEXCHANGEITEM_CG		= (int)HTTP_MSG_ID.MSG_LOGIC_USEITEMPIECE;		// 51 碎片兑换
		/// <summary>
		/// This name ends in _REQ rather than _CG, so a search by suffix misses it too.
		/// </summary>
		public const int TCPT_GMCOMMAND_REQ					= (int)HTTP_MSG_ID.MSG_LOGIC_TEST_GM;			// 52 GM命令
	}
}
