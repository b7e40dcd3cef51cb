/*
 * Models the things a player owns: heroes and monsters as actors, plus equipment and fragments.
 * Setting _ID on a subclass loads its table rows from the DataManager singleton, so it must happen
 * before any stat or bonus is read. Hero stats are not stored. Each read of _HP, _Attack or
 * _Defence runs Formula, which calls back into GetEquipmentBonus and GetEquipmentBonusPercent to
 * sum the equipped pieces through the owner's equipment list. Fragments keep type, ID and count
 * packed together in the single inherited _ID value.
 */
using System;
using Game.Data;
using Game.Extension;
using Game.Context.Friend;

namespace Game.Context
{
	namespace Item
	{
		/// <summary>
		/// Base of every owned item. _Owner links it to the player data whose teams, heroes and
		/// equipment the stat code reads.
		/// </summary>
		public abstract class ItemDataBase : Base
		{
			public CharacterData _Owner;

			protected ItemDataBase()
			{
			}
			
			/// <summary>
			/// Plain storage here. Subclasses override these to load table data or to reinterpret
			/// the stored value.
			/// </summary>
			public virtual uint _UniqueID { get; set; }
			public virtual uint _ID { get; set; }
		}

		public class HeroDataBase : ActorDataBase
		{
			/// <summary>
			/// Both rows are filled only by the _ID setter and keep their defaults until it runs.
			/// </summary>
			public EnhanceStatusData _EnhanceStatusData { get; private set; }
			public StatusUpData _StatusUpData { get; private set; }
			public uint _LuckyPoint;
			public uint _PrevLuckyTime;
			/// <summary>
			/// Four equipment slots holding IDs resolved through the owner's equipment list; 0
			/// marks an empty slot.
			/// </summary>
			public uint[] _Equipments = new uint[4];

			/// <summary>
			/// Only the setter is overridden, so the getter still returns _ActorData.RolePID.
			/// base._ID must run first because it loads _ActorData, whose IDs select the two rows
			/// below.
			/// </summary>
			public override uint _ID
			{
				set
				{
					base._ID = value;
					_EnhanceStatusData = TSingleton<DataManager>._Get.GetEnhanceStatusData(_ActorData.RoleEnhanceStatusID);
					_StatusUpData = TSingleton<DataManager>._Get.GetStatusUpData(_ActorData.RoleExpStatusID);
				}
			}

			/// <summary>
			/// Recomputed through Formula on every read, including team and one-shot percentages,
			/// so the value follows team membership and is never cached.
			/// </summary>
			public override int _HP 
			{ 
				get
				{
					return Formula.CalculateHP(this);
				}
			}

			public override int _Attack 
			{ 
				get
				{
					return Formula.CalculateAttack(this);
				}
			}

			public override int _Defence 
			{ 
				get
				{
					return Formula.CalculateDefence(this);
				}
			}

			/// <summary>
			/// Setting experience also recomputes _Level from the experience table named by
			/// RoleExpID. At level 30 or more, the illustration is marked on the local user's
			/// records from FriendManager, not on _Owner, and it is marked again on each later set.
			/// </summary>
			public override uint _Exp
			{
				set
				{
					base._Exp = value;
					_Level = (uint)TSingleton<DataManager>._Get.GetLevelFromExp(_ActorData.RoleExpID, (int)value);
					if (_Level >= 30) {
						FriendManager._Get.userData._Records.MarkIllustration(_ActorData.RolePID, ILLUSTRATION_ITEM.MAX_LEVEL_REACHED);
					}
				}
			}
				
			/// <summary>
			/// Clears the lucky points when the last lucky time falls on a different day from the
			/// client clock. _PrevLuckyTime itself is left unchanged.
			/// </summary>
			public void ValidateLuckyPoint()
			{
				if (!Extension.Utils.GeneralUtils.IsTheSameDay(_PrevLuckyTime, FriendManager._Get.userData._ClientTime)) {
					_LuckyPoint = 0;
				}
			}

			/// <summary>
			/// Sums each equipped piece's flat bonus for the type. The suite bonus is added at most
			/// once per hero: after the first piece whose suite is fired adds its suite value,
			/// skipSuiteID is nonzero, and every later piece skips the suite check whatever suite
			/// it belongs to. Example: two pieces of one fired suite add both flat values but only
			/// one suite value.
			/// </summary>
			public override int GetEquipmentBonus(PROPERTY_TYPE type)
			{
				var bonus = 0;
				uint skipSuiteID = 0;
				for (var i = 0; i < _Equipments.Length; ++i) {
					if (_Equipments[i] <= 0) {
						continue;
					}
					var equipment = _Owner._MyEquipments.GetEquipment(_Equipments[i]);
					if (equipment == null) {
						continue;
					}
					bonus += equipment.GetFix(type);
					if (skipSuiteID > 0) {
						continue;
					}
					if (equipment._Data.suiteID > 0) {
						var suiteData = TSingleton<DataManager>._Get.GetEquipSuiteData(equipment._Data.suiteID);
						if (_Owner._MyEquipments.IsSuiteFired(this, ref suiteData)) {
							skipSuiteID = equipment._Data.suiteID;
							bonus += equipment.GetSuiteFix(type);
						}
					}
				}
				return bonus;
			}

			/// <summary>
			/// Same walk as GetEquipmentBonus, summing percentages. The result feeds the percent
			/// totals in Formula and the attack speed multiplier in InitActorProperty.
			/// </summary>
			public override int GetEquipmentBonusPercent(PROPERTY_TYPE type)
			{
				var bonus = 0;
				uint skipSuiteID = 0;
				for (var i = 0; i < _Equipments.Length; ++i) {
					if (_Equipments[i] <= 0) {
						continue;
					}
					var equipment = _Owner._MyEquipments.GetEquipment(_Equipments[i]);
					if (equipment == null) {
						continue;
					}
					bonus += equipment.GetPercent(type);
					if (skipSuiteID > 0) {
						continue;
					}
					if (equipment._Data.suiteID > 0) {
						var suiteData = TSingleton<DataManager>._Get.GetEquipSuiteData(equipment._Data.suiteID);
						if (_Owner._MyEquipments.IsSuiteFired(this, ref suiteData)) {
							skipSuiteID = equipment._Data.suiteID;
							bonus += equipment.GetSuitePercent(type);
						}
					}
				}
				return bonus;
			}
		}

		/// <summary>
		/// Adds nothing, so monsters keep the raw table stats and the zero equipment bonus of
		/// ActorDataBase.
		/// </summary>
		public class MonsterDataBase : ActorDataBase
		{
		}

		/// <summary>
		/// Actor backed by its table row. The base stat properties return raw table values, which
		/// heroes replace with computed ones.
		/// </summary>
		public class ActorDataBase : ItemDataBase
		{
			public ActorData _ActorData;

			public uint _StrengthenLevel;

			public override uint _ID
			{
				get
				{
					return _ActorData.RolePID;
				}
				set
				{
					// Replaces the whole row. The ID is read back from the row and not stored
					// separately.
					_ActorData = TSingleton<DataManager>._Get.GetActorData(value);
				}
			}

			public virtual int _HP
			{
				get
				{
					return _ActorData.RoleLife;
				}
			}

			public virtual int _Attack
			{
				get
				{
					return _ActorData.RoleAttack;
				}
			}

			public virtual int _Defence
			{
				get
				{
					return _ActorData.RoleDefence;
				}
			}
			
			public virtual uint _Exp
			{
				get; set;
			}
			public virtual uint _Level
			{
				get; set;
			}

			/// <summary>
			/// Zero here, so Formula treats non-heroes as unequipped.
			/// </summary>
			public virtual int GetEquipmentBonus(PROPERTY_TYPE type)
			{
				return 0;
			}

			public virtual int GetEquipmentBonusPercent(PROPERTY_TYPE type)
			{
				return 0;
			}
		}

		public class EquipmentDataBase : ItemDataBase
		{
			public byte _FirstType;
			public uint _HeroUniqueID;
			public ushort[] _Properties = new ushort[2];  // 只装备两条属性]
			/// <summary>
			/// Cached rows for the item and for its two rolled properties. _Properties[0] pairs
			/// with _EquipStatusData1 and _Properties[1] with _EquipStatusData2.
			/// </summary>
			EquipData _EquipData;
			EquipStatusData _EquipStatusData1;
			EquipStatusData _EquipStatusData2;
			/// <summary>
			/// Suite rows filled by the _ID setter. Suite getters add a row's minValue when its
			/// type matches, not a rolled amount.
			/// </summary>
			EquipStatusData _SuiteEquipStatusData1;
			EquipStatusData _SuiteEquipStatusData2;
			EquipStatusData _SuiteEquipStatusData3;
			EquipStatusData _SuiteEquipStatusData4;

			/// <summary>
			/// Loads the equipment row and its two status rows. For a piece in a suite, it also
			/// loads one suite row per suite part: a two-part suite fills slots 1 and 2 and sets 3
			/// and 4 to new empty rows. With suiteID 0, the suite fields are left untouched.
			/// </summary>
			public override uint _ID
			{
				set
				{
					base._ID = value;
					_EquipData = TSingleton<DataManager>._Get.GetEquipData(value);
					_EquipStatusData1 = TSingleton<DataManager>._Get.GetEquipStatusData((uint)_EquipData.statusType1);
					_EquipStatusData2 = TSingleton<DataManager>._Get.GetEquipStatusData((uint)_EquipData.statusType2);
					if (_EquipData.suiteID > 0) {
						var suiteData = TSingleton<DataManager>._Get.GetEquipSuiteData(_EquipData.suiteID);
						_SuiteEquipStatusData1 = suiteData.suitePartList.Count > 0 ? 
							TSingleton<DataManager>._Get.GetEquipStatusData(suiteData.statusTypeList[0]) : new EquipStatusData();
						_SuiteEquipStatusData2 = suiteData.suitePartList.Count > 1 ? 
							TSingleton<DataManager>._Get.GetEquipStatusData(suiteData.statusTypeList[1]) : new EquipStatusData();
						_SuiteEquipStatusData3 = suiteData.suitePartList.Count > 2 ? 
							TSingleton<DataManager>._Get.GetEquipStatusData(suiteData.statusTypeList[2]) : new EquipStatusData();
						_SuiteEquipStatusData4 = suiteData.suitePartList.Count > 3 ? 
							TSingleton<DataManager>._Get.GetEquipStatusData(suiteData.statusTypeList[3]) : new EquipStatusData();
					}
				}
			}
			public EquipData _Data
			{
				get
				{
					return _EquipData;
				}
			}

			/// <summary>
			/// A property counts only when its status row has this type, so both slots can
			/// contribute. Example: types ATTACK_CRITICAL and ATTACK with values 5 and 40 give 5
			/// here and 40 in _FixAttack.
			/// </summary>
			public int _PercentCritical
			{
				get
				{
					var bonus1 = _EquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _Properties[0] : 0;
					var bonus2 = _EquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _Properties[1] : 0;
					return bonus1 + bonus2;
				}
			}

			public int _PercentAttackSpeed
			{
				get
				{
					var bonus1 = _EquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _Properties[0] : 0;
					var bonus2 = _EquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _Properties[1] : 0;
					return bonus1 + bonus2;
				}
			}

			public int _PercentAttack
			{
				get
				{
					return 0;
				}
			}

			public int _PercentDefence
			{
				get
				{
					return 0;
				}
			}

			public int _PercentHP
			{
				get
				{
					return 0;
				}
			}

			public int _FixAttack
			{
				get
				{
				    var bonus1 = _EquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK ? _Properties[0] : 0;
					var bonus2 = _EquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK ? _Properties[1] : 0;
					return bonus1 + bonus2;
				}
			}

			public int _FixDefence
			{
				get
				{
					var bonus1 = _EquipStatusData1.type == (int)PROPERTY_TYPE.DEFENCE ? _Properties[0] : 0;
					var bonus2 = _EquipStatusData2.type == (int)PROPERTY_TYPE.DEFENCE ? _Properties[1] : 0;
					return bonus1 + bonus2;
				}
			}

			public int _FixHP
			{
				get
				{
					var bonus1 = _EquipStatusData1.type == (int)PROPERTY_TYPE.HP ? _Properties[0] : 0;
					var bonus2 = _EquipStatusData2.type == (int)PROPERTY_TYPE.HP ? _Properties[1] : 0;
					return bonus1 + bonus2;
				}
			}

			public int _SuitePercentCritical
			{
				get
				{
					var bonusSuite1 = _SuiteEquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _SuiteEquipStatusData1.minValue : 0;
					var bonusSuite2 = _SuiteEquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _SuiteEquipStatusData2.minValue : 0;
					var bonusSuite3 = _SuiteEquipStatusData3.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _SuiteEquipStatusData3.minValue : 0;
					var bonusSuite4 = _SuiteEquipStatusData4.type == (int)PROPERTY_TYPE.ATTACK_CRITICAL ? _SuiteEquipStatusData4.minValue : 0;
					return bonusSuite1 + bonusSuite2 + bonusSuite3 + bonusSuite4;
				}
			}

			public int _SuitePercentAttackSpeed
			{
				get
				{
					var bonusSuite1 = _SuiteEquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _SuiteEquipStatusData1.minValue : 0;
					var bonusSuite2 = _SuiteEquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _SuiteEquipStatusData2.minValue : 0;
					var bonusSuite3 = _SuiteEquipStatusData3.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _SuiteEquipStatusData3.minValue : 0;
					var bonusSuite4 = _SuiteEquipStatusData4.type == (int)PROPERTY_TYPE.ATTACK_SPEED ? _SuiteEquipStatusData4.minValue : 0;
					return bonusSuite1 + bonusSuite2 + bonusSuite3 + bonusSuite4;
				}
			}

			public int _SuitePercentAttack
			{
				get
				{
					return 0;
				}
			}

			public int _SuitePercentDefence
			{
				get
				{
					return 0;
				}
			}

			public int _SuitePercentHP
			{
				get
				{
					return 0;
				}
			}

			public int _SuiteFixAttack
			{
				get
				{
					var bonusSuite1 = _SuiteEquipStatusData1.type == (int)PROPERTY_TYPE.ATTACK ? _SuiteEquipStatusData1.minValue : 0;
					var bonusSuite2 = _SuiteEquipStatusData2.type == (int)PROPERTY_TYPE.ATTACK ? _SuiteEquipStatusData2.minValue : 0;
					var bonusSuite3 = _SuiteEquipStatusData3.type == (int)PROPERTY_TYPE.ATTACK ? _SuiteEquipStatusData3.minValue : 0;
					var bonusSuite4 = _SuiteEquipStatusData4.type == (int)PROPERTY_TYPE.ATTACK ? _SuiteEquipStatusData4.minValue : 0;
					return bonusSuite1 + bonusSuite2 + bonusSuite3 + bonusSuite4;
				}
			}

			public int _SuiteFixDefence
			{
				get
				{
					var bonusSuite1 = _SuiteEquipStatusData1.type == (int)PROPERTY_TYPE.DEFENCE ? _SuiteEquipStatusData1.minValue : 0;
					var bonusSuite2 = _SuiteEquipStatusData2.type == (int)PROPERTY_TYPE.DEFENCE ? _SuiteEquipStatusData2.minValue : 0;
					var bonusSuite3 = _SuiteEquipStatusData3.type == (int)PROPERTY_TYPE.DEFENCE ? _SuiteEquipStatusData3.minValue : 0;
					var bonusSuite4 = _SuiteEquipStatusData4.type == (int)PROPERTY_TYPE.DEFENCE ? _SuiteEquipStatusData4.minValue : 0;
					return bonusSuite1 + bonusSuite2 + bonusSuite3 + bonusSuite4;
				}
			}

			public int _SuiteFixHP
			{
				get
				{
					var bonusSuite1 = _SuiteEquipStatusData1.type == (int)PROPERTY_TYPE.HP ? _SuiteEquipStatusData1.minValue : 0;
					var bonusSuite2 = _SuiteEquipStatusData2.type == (int)PROPERTY_TYPE.HP ? _SuiteEquipStatusData2.minValue : 0;
					var bonusSuite3 = _SuiteEquipStatusData3.type == (int)PROPERTY_TYPE.HP ? _SuiteEquipStatusData3.minValue : 0;
					var bonusSuite4 = _SuiteEquipStatusData4.type == (int)PROPERTY_TYPE.HP ? _SuiteEquipStatusData4.minValue : 0;
					return bonusSuite1 + bonusSuite2 + bonusSuite3 + bonusSuite4;
				}
			}

			/// <summary>
			/// Only attack, defence and HP have flat values; any other type gives 0.
			/// </summary>
			public int GetFix(PROPERTY_TYPE type)
			{
				switch (type) {
					case PROPERTY_TYPE.ATTACK: {
						return _FixAttack;
					}
					case PROPERTY_TYPE.DEFENCE: {
						return _FixDefence;
					}
					case PROPERTY_TYPE.HP: {
						return _FixHP;
					}
				}
				return 0;
			}
			
			/// <summary>
			/// Maps the type to its percent getter. Types outside the five listed give 0.
			/// </summary>
			public int GetPercent(PROPERTY_TYPE type)
			{
				switch (type) {
					case PROPERTY_TYPE.ATTACK: {
						return _PercentAttack;
					}
					case PROPERTY_TYPE.DEFENCE: {
						return _PercentDefence;
					}
					case PROPERTY_TYPE.HP: {
						return _PercentHP;
					}
					case PROPERTY_TYPE.ATTACK_SPEED: {
						return _PercentAttackSpeed;
					}
					case PROPERTY_TYPE.ATTACK_CRITICAL: {
						return _PercentCritical;
					}
				}
				return 0;
			}

			public int GetSuiteFix(PROPERTY_TYPE type)
			{
				switch (type) {
					case PROPERTY_TYPE.ATTACK: {
						return _SuiteFixAttack;
					}
					case PROPERTY_TYPE.DEFENCE: {
						return _SuiteFixDefence;
					}
					case PROPERTY_TYPE.HP: {
						return _SuiteFixHP;
					}
				}
				return 0;
			}
			
			public int GetSuitePercent(PROPERTY_TYPE type)
			{
				switch (type) {
					case PROPERTY_TYPE.ATTACK: {
						return _SuitePercentAttack;
					}
					case PROPERTY_TYPE.DEFENCE: {
						return _SuitePercentDefence;
					}
					case PROPERTY_TYPE.HP: {
						return _SuitePercentHP;
					}
					case PROPERTY_TYPE.ATTACK_SPEED: {
						return _SuitePercentAttackSpeed;
					}
					case PROPERTY_TYPE.ATTACK_CRITICAL: {
						return _SuitePercentCritical;
					}
				}
				return 0;
			}

			/// <summary>
			/// False when the suite has no part list. Otherwise it checks this piece's table ID,
			/// not its unique ID.
			/// </summary>
			public bool IsSuitePart(ref EquipSuiteData suite)
			{
				if (suite.suitePartList == null) {
					return false;
				}
				return suite.suitePartList.Contains(_EquipData.id);
			}
		}

		/// <summary>
		/// Packs the whole fragment into the inherited _ID: bit 31 holds the type, bits 16 to 30
		/// the ID and bits 0 to 15 the count. Example: CompactFragment with type 1, ID 5 and count
		/// 3 gives 0x80050003, from which _ID reads 5, _UniqueID 0x8005, _FragmentType 1 and _Count
		/// 3.
		/// </summary>
		public class FragmentDataBase : ItemDataBase
		{
			//< usage: additional data. count of fragment
			static public uint ExtractCount(uint fragment)
			{
				return fragment & 0xffff;
			}
			public FragmentItemData _ItemData;

			public FRAGMENT_TYPE _FragmentType
			{
				get
				{
					return ExtractType(base._ID);   
				}
			}

			public override uint _UniqueID
			{
				get
				{
					return ExtractUniqueID(base._ID);   
				}
			}

			/// <summary>
			/// The setter takes the full packed value, not the short ID the getter returns, and
			/// looks up the item row by type and ID together.
			/// </summary>
			public override uint _ID
			{
				get
				{
					return (base._ID >> 16) & 0x7fff;		// 0xffff is the additional data field
				}
				set
				{
					base._ID = value;
					_ItemData = TSingleton<DataManager>._Get.GetFragmentItemData((int)_UniqueID);
				}
			}
			public uint _Count
			{
				get
				{
					return ExtractCount(base._ID);
				}
				set
				{
					// Clears only the low 16 bits and writes through base._ID, so the item row is
					// not looked up again. A count above 0xffff keeps only its low 16 bits.
					base._ID = (uint)((base._ID & 0xffffffffffff0000) | (value & 0xffff));
				}
			}

			public uint _NeedCount
			{
				get
				{
					return (uint)_ItemData.num;
				}
			}

			public bool _CanExchange
			{
				get
				{
					return _Count >= _NeedCount;
				}
			}


			/// <summary>
			/// The ID must fit in 15 bits. The type is shifted to bit 15 here and to bit 31 in
			/// CompactFragment, so only types 0 and 1 come back out of ExtractType.
			/// </summary>
			static public uint CompactUniqueID(FRAGMENT_TYPE fragmentType, uint ID)
			{
				Extension.Utils.GeneralUtils.Assert(ID == (ID & 0x7fff));
				return ((uint)fragmentType << 15) | ID;
			}

			static public uint CompactFragment(FRAGMENT_TYPE fragmentType, uint ID, uint count)
			{
				Extension.Utils.GeneralUtils.Assert(count == (count & 0xffff));
				return (CompactUniqueID(fragmentType, ID) << 16) | count;
			}

			static public uint ExtractUniqueID(uint fragment)
			{
				return (fragment >> 16);
			}

			static public FRAGMENT_TYPE ExtractType(uint fragment)
			{
				return (FRAGMENT_TYPE)(fragment >> 31);
			}
		}
	}
}
