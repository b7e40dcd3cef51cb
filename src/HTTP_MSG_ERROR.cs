using UnityEngine;
using Game.Data;
using Game.Context;
using Game.Extension.Utils;

/// <summary>
/// Values are implicit and start at 0 in declaration order: NONE is 0 and DATA is 1. Inserting,
/// removing or reordering a member shifts every code after it, so any mapping from numbers to these
/// names depends on this exact order. Members with similar meanings, such as ACTCLOSE and CLOSEACT
/// or MONEY_FRIEND and FULL_FRIENDSHIP, still hold distinct values, so each must stay where it is.
/// New codes belong just above MSG_ERROR_MAX, which stays last and equals the number of codes
/// before it.
/// </summary>
public enum HTTP_MSG_ERROR
{
    MSG_ERROR_NONE,             // 没错
    MSG_ERROR_DATA,             // 数据格式错误
    MSG_ERROR_DATA_LENGTH,      // 数据长度错误
    MSG_ERROR_MSG,              // 操作错误
    MSG_ERROR_LOGIN,            // 已经登录
    MSG_ERROR_LOGIN_NEED,       // 需要登录
    MSG_ERROR_STATE,            // 逻辑状态错误
    MSG_ERROR_NEWPLAYER,        // 已经创建玩家
    MSG_ERROR_WRONGNAME,        // 玩家名字中存在非法字符
    MSG_ERROR_HADNEWROLE,       // 已经创建英雄
    MSG_ERROR_HADNEWROLE_NAME,  // 已经创建英雄同名
    MSG_ERROR_ENTERSCENE,       // 进入副本次数已经达到上限
    MSG_ERROR_GETLOOT,          // 战斗战利品结束已经领取过
    MSG_ERROR_MONEY_RAIDSKEY,   // 金钥匙已经达到上限
    MSG_ERROR_MONEY_SILVER,     // 银钥匙已经达到上限
    MSG_ERROR_MONEY_GOLD,       // 金币已经达到上限
    MSG_ERROR_MONEY_FRIEND,     // 友情点已经达到上限
    MSG_ERROR_MONEY_HONOR,      // 荣誉已经达到上限
    MSG_ERROR_MONEY_LEVELCARD,  // 校验卡已经达到上限
    MSG_ERROR_TIMES_ENDLESS,    // 无尽试炼挑战次数已经达到上限
    MSG_ERROR_TIMES_WORLDBOSS,  // 世界BOSS已经达到攻击上限
    MSG_ERROR_TIMES_PVPNEW,     // 修炼场挑战次数已经达到上限
    MSG_ERROR_TIMES_PVPMASTER,  // 宗师之路挑战次数已经达到上限
    MSG_ERROR_NOEXSIST_HERO,    // 该英雄数据不存在，难道想出bug!
    MSG_ERROR_NOEXSIST_EQUIPMENT,// 该装备数据不存在，难道想出bug!
    MSG_ERROR_STRENGTHEN,       // 装备强化达到上限
    MSG_ERROR_SYNTHESIS,        // 该英雄不可合成
    MSG_ERROR_FAIL_CHANGETEAM,  // 该英雄不属于自己无法改变队伍
    MSG_ERROR_HERO_INTEAM,      // 不能添加在队伍里的英雄
    MSG_ERROR_EQUIPMENT_EQUIPED,// 用于合成的装备已经穿戴
    MSG_ERROR_HERO_MAXLEVEL,    // 英雄已经达到最高等级
    MSG_ERROR_MYFRIEND_FULL,    // 已经达到好友上限
    MSG_ERROR_FAIL_INVITE,      // 发送邀请之好友必须先离线
    MSG_ERROR_NOEXSIST_INVITE,  // 该好友邀请不存在
    MSG_ERROR_NOEXSIST_FRIEND,  // 该好友不存在
    MSG_ERROR_OFFLINE,          // 该玩家不在线
    MSG_ERROR_NOEXIST_PLAYER,   // 该玩家不存在
    MSG_ERROR_FRIENDINVITE,     // 已经发送该好友邀请
    MSG_ERROR_FRIEND,           // 该玩家已经时你的好友
    MSG_ERROR_NOEXSIST_TASK,    // 该任务不存在
    MSG_ERROR_UNCOMPLETE_TASK,  // 该任务暂时无法完成
    MSG_ERROR_NOEXSIST_MAIL,    // 该邮件不存在
    MSG_ERROR_GIVEFRIENDSHIP_CD,// 赠送友情点还在CD时间
    MSG_ERROR_WRONGTEAMNAME,    // 队伍名字中存在非法字符
    MSG_ERROR_REACHEDLIMIT,     // 已经达到领取上限
    MSG_ERROR_FAIL_INQUIRY,     // 查询玩家数据错误
    MSG_ERROR_FULL_BAG,         // 背包已经满了
    MSG_ERROR_NOEXSIST_GOODS,   // 道具或装备不存在
    MSG_ERROR_GETNOTIFY,        // 会话开始的广播和心跳的广播是不能自己领取的
    MSG_ERROR_UNJIONMATHCH,     // 还没有参加会话
    MSG_ERROR_HAVEGETPRIZE,     // 已经领取过了
    MSG_ERROR_NEWGUID,          // 重新请求guid
    MSG_ERROR_WRONGACCOUNT,     // 账号非法
    MSG_ERROR_HAVESIGNED,       // 已经签到
    MSG_ERROR_HAVEGETFLREWARD,  // 已经领取好友奖励
    MSG_ERROR_GETFLREWARDFAIL,  // 还没有领取奖励
    MSG_ERROR_NEED_FULLTEAM,    // 需要阵容满人
    MSG_ERROR_EXCEED_PVPNEWLIMIT,// 抢夺玩家次数全部挑战完
    MSG_ERROR_EXCEED_GET_GOLD,   // 金币数量已达到上限
    MSG_ERROR_FULL_KEY,         // 钥匙数量已满
    MSG_ERROR_MAXSILVERHAND,    // 银钥匙可抢劫次数已用完
    MSG_ERROR_MAXDAYDELFRIENDNUM, //当日已经删除次数已满，不可删除
    MSG_ERROR_ACTCLOSE,         // 活动已经关闭
    MSG_ERROR_GETCCPRIZEFAIL,   // ERROR
    MSG_ERROR_GETCCPRIZEDATAFAIL,// ERROR
    MSG_ERROR_CANTMEETCONDITION, //还未达成条件，不可兑换
    MSG_ERROR_CHALLENGECONDITION, //还未达成挑战条件，不可挑战
    MSG_ERROR_SIGNFAIL,          //签到无法补签
    MSG_ERROR_CDKEY,             //不存在CDKey
    MSG_ERROR_CDKEY_NOORUSED,    //该CDKey已被使用
    MSG_ERROR_CDKEY_PORS,        //与CDKey类型不符
    MSG_ERROR_CDKEY_BATCH,      //与CDKey批次不符
    MSG_ERROR_RECVMAIL_FAIL,    //领取邮件失败
    MSG_ERROR_FULL_FRIENDSHIP,  // 友情点已经达到上限
    MSG_ERROR_DESPLAYER_HAVENOROLE,// 玩家没有创建角色
    MSG_ERROR_MAILBOX_FULL,        // 邮箱已满
    MSG_ERROR_SERVER_FULL,         // 区服已满
    MSG_ERROR_SAME_HERO_INTEAM,    // 不能把相同英雄加入到队伍里
    MSG_ERROR_UNKNOWED,            // 未知错误
    MSG_ERROR_MONEY_KNIFE,         // 小刀已经达到上限
    MSG_ERROR_TASK_TIMES,         // 任务次数已用完请明日再来挑战
    MSG_ERROR_TASK_OVERTIME,      // 该时间段不可挑战
    MSG_ERROR_CLOSEACT,          // 该活动已经关闭
    MSG_ERROR_ITEMPIECE_NUM,     // 碎片数量不足
    MSG_ERROR_OVERDUE_TASK,         // 过期任务
    MSG_ERROR_TODAY_HAVEBUY,  // 当天已领取

    /// <summary>
    /// These two follow TODAY_HAVEBUY numerically despite their different prefix.
    /// </summary>
    MSG_ERRORNO_REWARD_TASK_COMPLETE, // 角色奖励未达成
    MSG_ERRORNO_REWARD_TASK_GET, 	 // 已领取角色奖励


    MSG_ERROR_MAX,  // 最大信息
};
