using System.Collections.Generic;

using UnityEngine;

using Game.Data;

namespace Game.Data
{
    /// <summary>
    /// Port is kept as a string, so callers must parse it before use as a number.
    /// </summary>
    public struct ServerData
    {
        public int id;
        public string name;
        public string host;
        public string port;
        public int state;
    }

    /// <summary>
    /// One server list entry set; recommend is an int and serverList may be null until filled.
    /// </summary>
    public struct ServerDataSet
    {
        public int recommend;
        public string announcement;
        public List<ServerData> serverList;
    }

    /// <summary>
    /// A value type, so copying it out of a list and editing the copy leaves the list entry
    /// unchanged.
    /// </summary>
    public struct ShopData
    {
        public int id;
        public SHOP_ITEM_CATEGORY type;
        public SHOP_GOODS_TYPE goodsType;
        public int condition1;
        public int condition2;
        public int condition3;
        public SHOP_MONEY_TYPE moneyType;
        public int moneyValue;
        public string atlasName; // 아틀라스 파일명
        public string spriteName; // 아틀라스 내의 스프라이트 이름
        public string name;
        public string desc;
        /// <summary>
        /// Ordering key as a byte, so it only ranges from 0 to 255.
        /// </summary>
        public bool onShow;
        public byte order;
    }

    public struct SkillData
    {
        public uint Skill_ID;                   // SkillID
        public ushort Skill_Level;              // Skill_Level
        public string Skill_Name;               // Skill_Name 
        public string Skill_Des;                // Skill_Des
        public string Skill_Action;             // Skill_Action
        public SKILL_TYPE Skill_Type;           // Skill_type
        public bool canInterrupt;               // 스킬 중지 가능(MELEE 선딜링부터 캔슬가능)
        public float Skill_Range;               // Skill_Range
        public int Skill_CoolDown;              // Skill_CoolDown
        public float Skill_Singing_Time;        // Skill_Singing_Time
        public int Skill_Singing_Act;           // Skill_Singing_Act
        public uint Skill_Singing_Eff;          // Skill_Singing_Eff
        public float Skill_End_Time;            // Skill_End_Time
        public int Skill_End_Act;               // Skill_End_Act
        public uint Skill_End_Eff;              // Skill_End_Eff
        public uint BuffID;                     // SkillBuffID
        /// <summary>
        /// Number of hits for one use, spaced by HitInterval seconds, e.g. 3 hits at 0.2 span 0.4
        /// seconds after the first.
        /// </summary>
        public int HitCount;                    // 타격횟수
        public float HitInterval;               // 타격간격(sec)
        public uint NormalHitId;                // 적 타격 이펙트
        public uint CritHitId;                  // 크리티컬 타격 이펙트
        public float CritRate;                  // 치명타 확률
        public float AOE_Range;                 // 광역스킬 범위
        public uint AOE_HitId;                  // 광역스킬 타격 이펙트
        public AOE_TARGET_TYPE AOE_Target_Type; // 광역 타격 대상
        public float MoveSpeed;                 // 이동거리(m/sec)
        public SKILL_MOVE_DIRECTION MoveDirection;  // 이동방향
        public float MoveStartTime;             // 스킬후 몇초뒤에 이동할지
        public float MoveEndTime;               // 이동후 몇초뒤에 이동을 멈출지
        /// <summary>
        /// Links to the next skill in a chain; the value that ends a chain is not fixed here.
        /// </summary>
        public uint NextId;                     // 다음 스킬연결
        public string uiAtlasName;
        public string uiSpriteName;
    }

    public struct StatusUpData
    {
        public uint id;
        public int maxLevel;
        /// <summary>
        /// A two-dimensional table whose layout per level is set by whoever fills it; maxLevel
        /// bounds the rows to read.
        /// </summary>
        public int[,] properties;
    }

    public struct StatusValue
    {
        public int attack;
        public int defence;
        public int hp;
    }

    /// <summary>
    /// stepCount is stored separately from steps, so the two can disagree and callers should check
    /// both.
    /// </summary>
    public struct TutorialData
    {
        public TUTORIAL_ID id;
        public int stepCount;
        public List<TutorialStep> steps; // 스텝별 데이터
        /// <summary>
        /// Tutorial to start when this one ends.
        /// </summary>
        public TUTORIAL_ID autoNextId;
    }

    public struct TutorialRewardData
    {
        public int targetTutorialId; // 보상 요청한 튜토리얼 아이디
        /// <summary>
        /// Numeric reward type codes are listed beside the field; param1 and param2 mean different
        /// things per type.
        /// </summary>
        public int rewardType; // 보상종류   (1: 마일리지, 2: 레벨카드, 3: 영웅, 4: 장비)
        public int param1; // 인자1	        아이템 아이디
        public int param2; // 인자2	        몇개, 레벨(카드, 장비의)
    }

    public struct TutorialStep
    {
        public int index;
        public TUTORIAL_TYPE type;
        public TUTORIAL_ACTION1 action1;
        public TUTORIAL_ACTION2 action2;
        public string textKey;
        public float delayTime;
        public bool autoNextStep;
        public bool isInWorld;
        /// <summary>
        /// Used together with isInWorld to place the step's pointer.
        /// </summary>
        public Vector3 targetPoint;
    }

    public struct WeeklyData
    {
        public List<uint> weeklyActivity; // 주간 활동 스케줄
    }
}
