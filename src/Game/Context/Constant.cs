/*
 * Holds game-wide settings as public static fields: physics layer numbers and tags, navmesh area
 * bit masks, size and count limits, and timer lengths. The layer and nav values come from Unity
 * name lookups when the class is first used, so those layer and area names must exist in the
 * project settings. CoreContext reads _Max_DungeonID to cap the current level and _TutorialLevelId
 * to start the tutorial fight.
 */
using UnityEngine;


namespace Game.Context
{
    /// Everything is constant
    public static class Constant
    {
        //similar to LayerMask, alternatively you can use LayerMask, just a preference
        public static int _LayerBit_GUI = LayerMask.NameToLayer("UI");
        /// <summary>
        /// NameToLayer gives a layer index rather than a mask, and -1 when the name is not defined.
        /// </summary>
        public static int _LayerBit_Player = LayerMask.NameToLayer("Player");
        public static int _LayerBit_Enemy = LayerMask.NameToLayer("Enemy");
        public static int _LayerBit_Fx = LayerMask.NameToLayer("Fx");
        public static int _LayerBit_Ground = LayerMask.NameToLayer("Ground");
        public static string _Tag_Player = "Player";
        public static string _Tag_Assistant = "Assistant";
        public static string _Tag_Monster = "Monster";
        public static string _Tag_Chest = "Chest";
        public static string _Tag_Boss = "Boss";
        public static string _Tag_Trigger = "Trigger";
        public static string _Tag_Block = "Block";
        public static string _Tag_Warp = "Warp";
        
        
        // NavLayerMask
        public static int _NavLayerBit_Default = (1 << UnityEngine.NavMesh.GetNavMeshLayerFromName("Default"));
        /// <summary>
        /// Each lookup gives an area index that is shifted into a one-bit mask. A result of -1
        /// would give 1 &lt;&lt; 31, because C# uses only the low five bits of an int shift count.
        /// </summary>
        public static int _NavLayerBit_Unwalkable = (1 << UnityEngine.NavMesh.GetNavMeshLayerFromName("Not Walkable"));
        public static int _NavLayerBit_Jump = (1 << UnityEngine.NavMesh.GetNavMeshLayerFromName("Jump"));
        public static int _NavLayerBit_Walkable = (1 << UnityEngine.NavMesh.GetNavMeshLayerFromName("Walkable"));

        //ColorHex
        public static string _HexColor_BlackGold = "[F7E7C5]";
	    //Login
        public static int _Login_Name_Length = 128;
		
		/// <summary>
		///  画面刷新时，最大屏蔽列表数量
		/// RefreshLoginFriendMessage
		/// </summary>
		public static int _Login_Request_Friend_List_Length = 10000;
        public static int _GameOver_Length = 100;
        public static int _MAX_UI_DUNGEON_SELECT_ITEM = 6;
        /// <summary>
        /// CoreContext packs level IDs as a theme in the high byte and an index in the low byte. So
        /// 1621 reads as theme 6, index 85, and any higher ID is clamped to it.
        /// </summary>
        public static ushort _Max_DungeonID = 1621;
        /// <summary>
        /// These four limits step up by factors of ten, from 1000 to 1000000.
        /// </summary>
        public static int _Mission_Dungeon_Max = 1000;
        public static int _Mission_Main_Max = 10000;
        public static int _Mission_Daily_Max = 100000;
        public static int _Mission_Accomplishment_Max = 1000000;
        public static int _Max_TeamHerosCount = 3;
        /// <summary>
        /// Equal to _Max_TeamHerosCount, so when slots are counted from zero it is the first index
        /// past the last team slot.
        /// </summary>
        public static int _Invalid_Heros_Slot = 3;
        public static int _Max_HerosBagSlot = 100;
        public static int _Max_EnhanceLevel = 5;
        public static int _Max_EnhancePoint = 100;
        public static int _Max_FriendPoint = 1000;
        public static int _Max_RaidsKey = 20;
        public static int _Max_Endless = 10;
        public static int _Max_PVPNew = 10;
        public static int _Max_PVPMaster = 10;
        public static int _Max_Boss = 5;
        //ColorChat
        public static int _Min_ChatFontSize = 18;
        public static int _Max_ChatMessageSaved = 20;
        public static int _Max_Channel_Group = 10;
        public static int _Max_Channel_PerGroup = 100;
        public static int _Max_Channels = 999;
        //ColorNotice
        public static int _Min_NoticeFontSize = 24;
        public static int _Max_GameFriendRequest = 30;
        public static int _Max_GameFriendsDelete = 10;
        public static int _Max_Rank_PerPage = 50;
        /// <summary>
        /// Timer values are written as products: 10 * 60 = 600, and 24 * 60 * 60 = 86400, one day
        /// when counted in seconds.
        /// </summary>
        public static int _Key_RefreshTime = 10 * 60;
        public static int _Mail_RefreshTime = 1 * 60;
        public static int _FriendPoint_CoolTime = 24 * 60 * 60;
        public static int _Survivior_RefreshTime = 1800;
        public static int _WorldBoss_RefreshTime = 10 * 60;
        public static int _PVPNew_RefreshTime = 1800;
        public static int _PVPMaster_RefreshTime = 1800;
        public static int _SummonFriend_CoolTime = 24 * 60 * 60;
        /// <summary>
        /// Unsigned, unlike most of the timers here: 2 * 24 * 60 * 60 = 172800.
        /// </summary>
        public static uint _BuyItemID2_CoolTime = 2 * 24 * 60 * 60;
        public static uint _BuyItemID3_CoolTime = 30 * 60;
        public static int _Constraint_Synthesis_Quality = 5;
        public static int _Daily_Bounty = 24;
        public static int _Mission_Bounty = 6;
        public static int _Mission_Cost_Dao = 5;
        public static int _RefreshBounty_Diamond = 30;
        public static int _Max_Mission_Quality = 4;

        /// <summary>
        /// EnterGame enters this dungeon while the tutorial step is BASE_FIGHT.
        /// </summary>
        public static uint _TutorialLevelId = 86;
    }
}
