/*
 * Numeric codes for shop goods, shop categories, currencies, skill kinds, skill move directions
 * and tutorial ids, step kinds and step actions; ShopData, SkillData, TutorialData and
 * TutorialStep hold them in their fields. Most members carry explicit numbers, so moving lines
 * keeps each value's number, but renumbering a member changes what an integer already stored maps
 * to.
 */
namespace Game.Data
{
    /// <summary>
    /// Held in ShopData.goodsType; members run from 0 to 14 without gaps.
    /// </summary>
    public enum SHOP_GOODS_TYPE
    {
        RANDOM_HERO = 0,
        RANDOM_EQUIPMENT = 1,
        EXP_SOLUTION = 2,
        LVUP_CARD = 3,
        VIP = 4,
        COIN = 5,
        GOLDEN_HAND = 6,
        RAIDS_KEY = 7,
        DIAMOND = 8,
        SPECIFIED_HERO = 9,
        TUTORIAL_HERO = 10,
        HERO_FRAG = 11,
        EQUIPMENT_FRAG = 12,
        KNIFE_MONEY = 13,
        SPECIFIED_EQUIP = 14,
        /// <summary>
        /// MAX is one past the last real member, so it equals the count of goods types (15).
        /// </summary>
        MAX = 15,
    }

    /// <summary>
    /// Held in ShopData.type; MAX (6) likewise counts the categories 0 to 5.
    /// </summary>
    public enum SHOP_ITEM_CATEGORY
    {
        REWARD = 0,
        ITEM = 1,
        SILVER = 2,
        RAIDSKEY = 3,
        HONOR = 4,
        DIAMOND = 5,
        MAX = 6,
    }

    /// <summary>
    /// Held in ShopData.moneyType next to moneyValue; members run 0 to 12, with MAX 13 as the
    /// count.
    /// </summary>
    public enum SHOP_MONEY_TYPE
    {
        RAIDSKEY = 0,
        COIN = 1,
        DIAMOND = 2,
        FRIENDPOINT = 3,
        HONOR = 4,
        WORLDBOSS_SCORE = 5,
        SURVIVIOR_SCORE = 6,
        NEWPLAYER_SCORE = 7,
        MASTER_SCORE = 8,
        LVCARD1 = 9,
        LVCARD2 = 10,
        LVCARD3 = 11,
        RMB = 12,
        MAX = 13,
    }

    /// <summary>
    /// NORMAL is 0, so a default-initialized SHOP_TYPE reads as NORMAL.
    /// </summary>
    public enum SHOP_TYPE
    {
        NORMAL = 0,
        BLACKMARKET = 1,
    }

    /// <summary>
    /// Held in SkillData.MoveDirection; numbering starts at 1, so the default value 0 of an unset
    /// field matches neither FORWARD nor BACK.
    /// </summary>
    public enum SKILL_MOVE_DIRECTION
    {
        FORWARD = 1,
        BACK = 2,
    }

    /// <summary>
    /// Held in SkillData.Skill_Type; only MELEE is numbered and the rest follow implicitly, so
    /// MISSILE_NO_CROSS is 2 and SELF_BUFF is 8.
    /// </summary>
    public enum SKILL_TYPE
    {
        MELEE = 1,
        /// <summary>
        /// Inserting a member anywhere after MELEE shifts the number of every later member by one.
        /// </summary>
        MISSILE_NO_CROSS,
        MISSILE_CROSS,
        IMPACT_NO_CROSS,
        IMPACT_CROSS,
        CAST,
        TRAP,
        SELF_BUFF,
    }

    /// <summary>
    /// Held in TutorialStep.action1; after NONE the members pair up as START (odd) and END (even)
    /// in TUTORIAL_ID order, so for tutorial id n START is 2n−1 and END is 2n, e.g. DUNGEON 2 gives
    /// 3 and 4, MASTER 17 gives 33 and 34.
    /// </summary>
    public enum TUTORIAL_ACTION1
    {
        NONE = 0,

        BASE_FIGHT_START = 1,
        BASE_FIGHT_END = 2,

        DUNGEON_START = 3,
        DUNGEON_END = 4,

        MISSION_START = 5,
        MISSION_END = 6,

        SHOP_START = 7,
        SHOP_END = 8,

        TEAM_START = 9,
        TEAM_END = 10,

        NEXT_DUNGEON_START = 11,
        NEXT_DUNGEON_END = 12,

        FRIEND_START = 13,
        FRIEND_END = 14,

        FRIEND_DUNGEON_START = 15,
        FRIEND_DUNGEON_END = 16,

        ENHANCE_MATERIAL_START = 17,
        ENHANCE_MATERIAL_END = 18,

        ENHANCE_START = 19,
        ENHANCE_END = 20,

        ENHANCE_DUNGEON_START = 21,
        ENHANCE_DUNGEON_END = 22,

        EQUIP_START = 23,
        EQUIP_END = 24,

        COMPOSITE_START = 25,
        COMPOSITE_END = 26,

        CHALLENGE_START = 27,
        CHALLENGE_END = 28,

        PVP_START = 29,
        PVP_END = 30,

        BOSS_START = 31,
        BOSS_END = 32,

        MASTER_START = 33,
        MASTER_END = 34,
    }

    /// <summary>
    /// Held in TutorialStep.action2; every member has an explicit number from 0 to 81 without gaps,
    /// and blank lines group related steps.
    /// </summary>
    public enum TUTORIAL_ACTION2
    {
        NONE = 0,

        MOVE = 1,
        ATTACK = 2,
        ATTACK_CHEST = 3,
        SKILL = 4,

        CLICK_ENTER_DUNGEON_BUTTON = 5,
        CLICK_FIRST_DUNGEON_LEVEL = 6,
        CLICK_EMBATTLE = 7,
        SELECT_BASE_FIGHT_ACTOR = 8,

        CLICK_PREPARE_EMBATTLE = 9,
        CLICK_EMBATTLE_SLOT = 10,
        CLICK_FIRST_ONESHOT = 11,

        CLICK_MISSION_BUTTON = 12,
        CLICK_ACHIEVEMENT_TAB = 13,
        CLICK_GET_ALL_REWARDS_BUTTON = 14,
        CLICK_MISSION_CLOSE_BUTTON = 15,

        CLICK_SHOP_BUTTON = 16,
        CLICK_BUY_ACTOR_200 = 17,
        CLICK_BUY_ACTOR_200_SURE = 18,
        CLICK_RANDOM_HERO_BUTTON = 19,
        CLICK_RANDOM_HERO_CONFIRM = 20,

        CLICK_TEAM_BUTTON = 21,
        SELECT_NEW_REWARD_ACTOR = 22,
        REPLACE_PREV_ACTOR_SLOT = 23,
        SELECT_ACTOR_SLOT = 24,
        CLICK_REPOSITION_BUTTON = 25,

        CLICK_FIRST_SLOT = 26,
        CLICK_SECOND_DUNGEON_LEVEL = 27,
        CLICK_NEXT_ENTER_DUNGEON = 28,
        CLICK_AUTO_BUTTON = 29,

        INTRO_ASSISTANT_BUTTON = 30,
        INTRO_SKILL_BUTTON = 31,

        CLICK_FRIEND_BUTTON = 32,
        SCAN_GAME_FRIEND_TAB = 33,
        ADD_GAME_FRIEND_TAB = 34,
        CLICK_ADD_GAME_FRIEND_TAB = 35,

        ADD_SYS_RECOMMAND_FRIEND = 36,
        ADD_DEFAULT_FRIEND = 37,
        CLICK_ACCEPT_FRIEND_REQUEST = 38,

        CLICK_EXISTED_GAME_FRIEND_TAB = 39,
        HEART_COUNT = 40,
        CLICK_SEND_HEART = 41,
        CLICK_THIRD_DUNGEON_LEVEL = 42,
        CLICK_ENTER_DUNGEON_NORMAL = 43,
        CLICK_INVITE_DUNGEON_FRIEND = 44,

        POINTER_ASSISTANT_BUTTON = 45,
        START_DUNGEON = 46,

        ENTER_NEXT_DUNGEON = 47,
        CLICK_SUBMIT_SUMMARY = 48,

        CLICK_FOURTH_DUNGEON_BUTTON = 49,
        CLICK_START_ENHANCE_MATERIAL_BUTTON = 50,
        CLICK_GOTO_ENHANCE_BUTTON = 51,
        SELECT_ENHANCE_MATERIAL = 52,
        CLICK_ENHANCE_BUTTON = 53,
        CLICK_SUBMIT_ENHANCE_BUTTON = 54,
        CLICK_ACCEPT_ENHANCE = 55,
        SELECT_ENHANCE_DUNGEON_LEVEL = 56,

        CLICK_GOTO_EQUIP_BUTTON = 57,
        CLICK_EQUIP_ITEM = 58,
        CLICK_CLOSE_EQUIP_BUTTON = 59,

        CLICK_GOTO_COMPOSE_BUTTON = 60,
        CLICK_COMPOSE_MATERIAL = 61,
        CLICK_COMPOSE_BUTTON = 62,
        CLICK_SUBMIT_COMPOSE_BUTTON = 63,
        CLICK_ACCEPT_COMPOSE_BUTTON = 64,

        CLICK_CHALLENGE_BUTTON = 65,
        INTRO_ENDLESS_CHALLENGE = 66,
        CLICK_GOTO_ENDLESS_BUTTON = 67,
        INTRO_FRESH_CHALLENGE = 68,
        INTRO_MASTER_CHALLENGE = 69,
        CLICK_GOTO_FRESH_BUTTON = 70,
        CLICK_GOTO_MASTER_BUTTON = 71,

        INTRO_BOSS_CHALLENGE = 72,
        CLICK_GOTO_BOSS_BUTTON = 73,

        CLICK_ENTER_ENDLESS_BUTTON = 74,
        CLICK_ENTER_CHALLENGE_BUTTON = 75,

        CLICK_BACK_BUTTON = 76,
        CLICK_ENTER_DUNGEON = 77,
        CLICK_START_DUNGEON = 78,

        SKIP = 79,
        SWITCH_ACTOR = 80,
        EXP = 81,

    }

    /// <summary>
    /// Used for TutorialData.id and autoNextId; NONE is 0, so an unset autoNextId reads as NONE.
    /// </summary>
    public enum TUTORIAL_ID
    {
        NONE = 0,
        BASE_FIGHT = 1,
        DUNGEON = 2,
        MISSION = 3,
        SHOP = 4,
        TEAM = 5,
        NEXT_DUNGEON = 6,
        FRIEND = 7,
        FRIEND_DUNGEON = 8,
        ENHANCE_MATERIAL = 9,
        ENHANCE = 10,
        ENHANCE_DUNGEON = 11,
        EQUIP = 12,
        COMPOSITE = 13,
        CHALLENGE = 14,
        PVP = 15,
        BOSS = 16,
        MASTER = 17,
        /// <summary>
        /// MAX (18) is one past MASTER and counts all members including NONE.
        /// </summary>
        MAX = 18,
    }

    /// <summary>
    /// Held in TutorialStep.type; numbering starts at 1, so 0 names no member.
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        DIALOG = 1,
        POINTER = 2,
        BUBBLE = 3,
        TIP = 4,
        TIP_POINTER = 5,
        TIP_FINGER = 6,
        CIRCLE_DIALOG = 7,
    }
}
