/*
 * Loads the game's static data tables at startup and answers lookups from them. OnInit fills one
 * private field per table by calling LoadData with a resource name. LoadData reads JSON text from
 * an asset bundle or from streaming assets, depending on the app's data source, then builds the
 * typed set and passes it the text; ban words are read separately through LitJson. Most getters
 * check their field and return a default, null, 0 or -1 when the table is not loaded. The preload
 * methods walk actor, skill, hit, buff, gimmick, animation, fx and audio records to collect the
 * asset bundle names an actor needs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;
using LitJson;

namespace Game.Data
{
    /// <summary>
    /// Every table field is private and null until OnInit assigns it, so other code reaches the
    /// data through the getters below. GetBossArea and GetBossAreaPoint are the exceptions: they
    /// hand out a whole set rather than a single record.
    /// </summary>
    public class DataManager : BaseManager<DataManager>
    {
        /// <summary>
        /// Level table loaded from "DataSet_Level". Besides its own getters, GetLevelLootData and
        /// GetMonsterDataFromLevel use it to turn a level id into a loot id or actor ids.
        /// </summary>
        private DataSet_Level dataSet_Level = null;
        private DataSet_Actor dataSet_Actor = null;
        private DataSet_Buff dataSet_Buff = null;
        private DataSet_Skill dataSet_Skill = null;
        private DataSet_Gimmick dataSet_Gimmick = null;
        private DataSet_Audio dataSet_Audio = null;
        private DataSet_Fx dataSet_Fx = null;
        private DataSet_Animation dataSet_Animation = null;
        private DataSet_Camera dataSet_Camera = null;
        private DataSet_Monster dataSet_Monster = null;
        private DataSet_Hit dataSet_Hit = null;
        /// <summary>
        /// Experience table, loaded from "DataSet_EXP" rather than a name matching its type. It
        /// answers level-to-exp and exp-to-level conversions for a string key.
        /// </summary>
        private DataSet_LevelUp dataSet_LevelUp = null;
        /// <summary>
        /// Mission table, loaded from "DataSet_TaskData"; it supports lookup by int id, by category
        /// and by enumeration.
        /// </summary>
        private DataSet_Mission dataSet_Mission = null;

        /// <summary>
        /// Endless-mode tables. The monster list comes from "DataSet_MosterEndlessData" and
        /// positions from "DataSet_MonsterPosData", spelled exactly as those resources are named.
        /// </summary>
        private DataSet_Endless dataSet_Endless = null;
        private DataSet_EndlessWave dataSet_EndlessWave = null;
        private DataSet_EndlessMonster dataSet_EndlessMonster = null;
        private DataSet_EndlessMonsterPos dataSet_EndlessMonsterPos = null;

        /// <summary>
        /// Boss tables. The callout, area group, area list and area attack sets load from
        /// "DataSet_CallOut", "DataSet_CallOutList", "DataSet_AreaGroup", "DataSet_AreaList" and
        /// "DataSet_Area".
        /// </summary>
        private DataSet_BossLevel dataSet_BossLevel = null;
        private DataSet_BossCallout dataSet_BossCallout = null;
        private DataSet_BossCalloutList dataSet_BossCalloutList = null;
        private DataSet_BossAreaGroup dataSet_BossAreaGroup = null;
        private DataSet_BossAreaList dataSet_BossAreaList = null;
        /// <summary>
        /// Single area set, loaded from "DataSet_BossBoatArea". GetBossArea returns it for every
        /// boss type; the point set below is handled the same way.
        /// </summary>
        private DataSet_BossArea dataSet_BossShipArea = null;
        private DataSet_BossAreaPoint dataSet_BossShipPoint = null;
        private DataSet_BossAreaAttack dataSet_BossAreaAttack = null;

        /// <summary>
        /// Item table, loaded from "DataSet_DataList"; the one-shot items come from
        /// "DataSet_OneShot".
        /// </summary>
        private DataSet_Item dataSet_Item = null;
        private DataSet_OneShotItem dataSet_OneShotItem = null;

        /// <summary>
        /// Level loot records are keyed by a level's completedDrop value, not by the level id. Box
        /// loot records in the list below are keyed by a string id.
        /// </summary>
        private DataSet_LevelLoot dataSet_LevelLoot = null;
        private DataSet_LootList dataSet_LootList = null;
        private DataSet_Chest dataSet_Chest = null;

        private DataSet_Card dataSet_Card = null;

        private DataSet_Enhance dataSet_Enhance = null;
        private DataSet_EnhanceStatus dataSet_EnhanceStatus = null;
        private DataSet_EnhancePrize dataSet_EnhancePrize = null;
        private DataSet_Equip dataSet_Equip = null;
        private DataSet_EquipStatus dataSet_EquipStatus = null;
        private DataSet_EquipSell dataSet_EquipSell = null;
        private DataSet_EquipSuite dataSet_EquipSuite = null;
        private DataSet_Shop dataSet_Shop = null;
        /// <summary>
        /// Ban words do not go through LoadData. They are read from a localization text asset, so
        /// they stay null if that asset is missing.
        /// </summary>
        private DataSet_BanWords dataSet_BanWords = null;
        private DataSet_StatusUp dataSet_StatusUp = null;
        private DataSet_FormationBonus dataSet_FormationBonus = null;
        private DataSet_Prize dataSet_Prize = null;
        private DataSet_TutorialReward dataSet_TutorialReward = null;
        private DataSet_LandReward dataSet_LandReward = null;
        private DataSet_Rechange dataSet_Rechange = null;
        private DataSet_ChargeConsume dataSet_ChargeConsume = null;
        private DataSet_Weekly dataSet_Weekly = null;
        private DataSet_Activity dataSet_Activity = null;
        private DataSet_BlessAchievement dataSet_BlessAchievement = null;
        /// <summary>
        /// Typed as the gold task reward set and loaded from "DataSet_GoldTaskReward", but served
        /// to callers as BountyMissionData through GetBountyMissionData.
        /// </summary>
        private DataSet_GoldTaskReward dataSet_BountyMission = null;
        private DataSet_BlackMarketGoods dataSet_BlackMarket = null;
        private DataSet_BountyMonsters dataSet_BountyMonsters = null;
        /// <summary>
        /// Loaded from "DataSet_PieceOfSome" and served through GetFragmentItemData.
        /// </summary>
        private DataSet_Fragment dataSet_Fragment = null;

        #region LITMOD //////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Does no work; every table stays null until OnInit runs.
        /// </summary>
        public DataManager()
            : base()
        {

        }

        /// <summary>
        /// Fills every table field and reports success as a bool. It returns false only when
        /// something inside the try throws. A table that LoadData could not build comes back as
        /// null without an exception, and in that case this still returns true.
        /// </summary>
        protected override bool OnInit()
        {
            // The loads run top to bottom. If one throws, every field assigned after it in this
            // list stays null, while the ones before it keep their sets.
            try
            {
                dataSet_Actor = LoadData<DataSet_Actor>("DataSet_Actor");
                dataSet_Buff = LoadData<DataSet_Buff>("DataSet_Buff");
                dataSet_Skill = LoadData<DataSet_Skill>("DataSet_Skill");
                dataSet_Gimmick = LoadData<DataSet_Gimmick>("DataSet_Gimmick");
                dataSet_Audio = LoadData<DataSet_Audio>("DataSet_Audio");
                dataSet_Fx = LoadData<DataSet_Fx>("DataSet_Fx");
                dataSet_Animation = LoadData<DataSet_Animation>("DataSet_Animation");
                dataSet_Camera = LoadData<DataSet_Camera>("DataSet_Camera");
                dataSet_Monster = LoadData<DataSet_Monster>("DataSet_Monster");
                dataSet_Hit = LoadData<DataSet_Hit>("DataSet_Hit");
                // The string is the resource file name, not the type name. Renaming a DataSet type
                // does not change which file is read, and the file name must match the resource
                // exactly.
                dataSet_LevelUp = LoadData<DataSet_LevelUp>("DataSet_EXP");
                dataSet_Mission = LoadData<DataSet_Mission>("DataSet_TaskData");
                // The level table loads here, after missions, even though its field is declared
                // first.
                dataSet_Level = LoadData<DataSet_Level>("DataSet_Level");

                dataSet_Endless = LoadData<DataSet_Endless>("DataSet_Endless");
                dataSet_EndlessWave = LoadData<DataSet_EndlessWave>("DataSet_EndlessWave");
                dataSet_EndlessMonster = LoadData<DataSet_EndlessMonster>("DataSet_MosterEndlessData");
                dataSet_EndlessMonsterPos = LoadData<DataSet_EndlessMonsterPos>("DataSet_MonsterPosData");

                dataSet_BossLevel = LoadData<DataSet_BossLevel>("DataSet_BossLevel");
                dataSet_BossCallout = LoadData<DataSet_BossCallout>("DataSet_CallOut");
                dataSet_BossCalloutList = LoadData<DataSet_BossCalloutList>("DataSet_CallOutList");
                dataSet_BossAreaGroup = LoadData<DataSet_BossAreaGroup>("DataSet_AreaGroup");
                dataSet_BossAreaList = LoadData<DataSet_BossAreaList>("DataSet_AreaList");
                dataSet_BossShipArea = LoadData<DataSet_BossArea>("DataSet_BossBoatArea");
                dataSet_BossShipPoint = LoadData<DataSet_BossAreaPoint>("DataSet_BossBoatPoint");
                dataSet_BossAreaAttack = LoadData<DataSet_BossAreaAttack>("DataSet_Area");

                dataSet_Item = LoadData<DataSet_Item>("DataSet_DataList");
                dataSet_OneShotItem = LoadData<DataSet_OneShotItem>("DataSet_OneShot");
                dataSet_Card = LoadData<DataSet_Card>("DataSet_Card");
                dataSet_LevelLoot = LoadData<DataSet_LevelLoot>("DataSet_Loot");
                dataSet_LootList = LoadData<DataSet_LootList>("DataSet_LootList");

                dataSet_Enhance = LoadData<DataSet_Enhance>("DataSet_Enhance");
                dataSet_EnhanceStatus = LoadData<DataSet_EnhanceStatus>("DataSet_EnhanceStatus");
                dataSet_EnhancePrize = LoadData<DataSet_EnhancePrize>("DataSet_EnhancePrize");
                dataSet_Equip = LoadData<DataSet_Equip>("DataSet_Equip");
                dataSet_EquipStatus = LoadData<DataSet_EquipStatus>("DataSet_EquipStatus");
                dataSet_EquipSell = LoadData<DataSet_EquipSell>("DataSet_EquipSell");
                dataSet_EquipSuite = LoadData<DataSet_EquipSuite>("DataSet_EquipSuite");
                dataSet_Shop = LoadData<DataSet_Shop>("DataSet_CashShop");
                dataSet_StatusUp = LoadData<DataSet_StatusUp>("DataSet_StatusUp");
                dataSet_FormationBonus = LoadData<DataSet_FormationBonus>("DataSet_FormationBonus");
                dataSet_Prize = LoadData<DataSet_Prize>("DataSet_PrizeData");
                dataSet_TutorialReward = LoadData<DataSet_TutorialReward>("DataSet_Newbie");
                dataSet_LandReward = LoadData<DataSet_LandReward>("DataSet_LandReward");
                dataSet_Rechange = LoadData<DataSet_Rechange>("DataSet_Rechange");
                dataSet_ChargeConsume = LoadData<DataSet_ChargeConsume>("DataSet_ChargeConsume");
                dataSet_Weekly = LoadData<DataSet_Weekly>("DataSet_Weekly");
                dataSet_Activity = LoadData<DataSet_Activity>("DataSet_Act");
                dataSet_BlessAchievement = LoadData<DataSet_BlessAchievement>("DataSet_BlessAchievement");

                dataSet_BountyMission = LoadData<DataSet_GoldTaskReward>("DataSet_GoldTaskReward");
                dataSet_BlackMarket = LoadData<DataSet_BlackMarketGoods>("DataSet_BlackMarketGoods");
                dataSet_BountyMonsters = LoadData<DataSet_BountyMonsters>("DataSet_BountyMonsters");

                dataSet_Fragment = LoadData<DataSet_Fragment>("DataSet_PieceOfSome");
                dataSet_Chest = LoadData<DataSet_Chest>("DataSet_Chest");
                // Ban words are loaded through UnityUtils from a fixed resource path. They are
                // read whatever the app's data source is, unlike the LoadData tables.
                TextAsset banwords_file = UnityUtils.Load<TextAsset>("Data/Localization/BanWords", false);
                if (null != banwords_file)
                {
                    // Parsed straight into the set by LitJson's JsonMapper, with no Init call, so
                    // the set's shape must match the JSON layout.
                    dataSet_BanWords = JsonMapper.ToObject<DataSet_BanWords>(banwords_file.text);
                }
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace, then returns false. The try only covers the
                // loads, so nothing is rolled back.
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the raw JSON text for one table and returns a new set of type T built from it. It
        /// returns null, after logging, when the asset bundle lacks the asset or when the instance
        /// cannot be created. In streaming-assets mode a missing file throws from File.OpenText,
        /// which OnInit's catch turns into a false result.
        /// </summary>
        private T LoadData<T>(string name) where T : DataSet
        {
            string text_asset = string.Empty;

            // The app-wide data source setting picks where the text comes from. Any value other
            // than ASSETBUNDLE falls through to the streaming assets folder.
            if (GlobalMonoSingleton<AppManager>._Get.GetDataSource() == DATA_SOURCE.ASSETBUNDLE)
            {
                // Looks up the named TextAsset through AssetManager. The "as" cast yields null
                // both when nothing is found and when the asset is not a TextAsset.
                TextAsset text = AssetManager.Load("Data", name, typeof(TextAsset)) as TextAsset;
                if (null == text)
                {
                    Debug.LogError("can NOT load data: " + name);
                    return null;
                }

                text_asset = text.text;
            }
            else
            {
                // Builds the path by convention. For example, name "DataSet_Actor" becomes
                // streamingAssetsPath + "/Data/DataSet_Actor.json", so files there need the .json
                // extension.
                string file_name = Application.streamingAssetsPath + "/Data/" + name + ".json";
                // The using block closes the reader before parsing begins, so the file is not held
                // open while Init runs.
                using (System.IO.StreamReader sr = System.IO.File.OpenText(file_name))
                {
                    text_asset = sr.ReadToEnd();
                }
            }

            // The set is created by GeneralUtils rather than with new, and a null result is
            // treated as failure.
            T data_set = GeneralUtils.Create<T>();
            if (null == data_set)
            {
                Debug.LogError("Can NOT create instance." + name);
                return null;
            }

            // The whole file text is passed to the set's Init; this method does no parsing itself.
            data_set.Init(text_asset);

            return data_set;
        }

        /// <summary>
        /// Passes each listed field by reference to GeneralUtils.Destroy, so the helper acts on the
        /// field itself rather than on a copy of the reference. The order here does not follow the
        /// load order in OnInit.
        /// </summary>
        protected override void OnDelete()
        {
            GeneralUtils.Destroy<DataSet_Level>(ref dataSet_Level);
            GeneralUtils.Destroy<DataSet_Actor>(ref dataSet_Actor);
            GeneralUtils.Destroy<DataSet_Buff>(ref dataSet_Buff);
            GeneralUtils.Destroy<DataSet_Skill>(ref dataSet_Skill);
            GeneralUtils.Destroy<DataSet_Gimmick>(ref dataSet_Gimmick);
            GeneralUtils.Destroy<DataSet_Audio>(ref dataSet_Audio);
            GeneralUtils.Destroy<DataSet_Fx>(ref dataSet_Fx);
            GeneralUtils.Destroy<DataSet_Animation>(ref dataSet_Animation);
            GeneralUtils.Destroy<DataSet_Camera>(ref dataSet_Camera);
            GeneralUtils.Destroy<DataSet_Monster>(ref dataSet_Monster);
            GeneralUtils.Destroy<DataSet_Hit>(ref dataSet_Hit);

            GeneralUtils.Destroy<DataSet_Mission>(ref dataSet_Mission);

            GeneralUtils.Destroy<DataSet_LevelUp>(ref dataSet_LevelUp);
            GeneralUtils.Destroy<DataSet_Enhance>(ref dataSet_Enhance);
            GeneralUtils.Destroy<DataSet_Equip>(ref dataSet_Equip);
            GeneralUtils.Destroy<DataSet_EquipStatus>(ref dataSet_EquipStatus);
            GeneralUtils.Destroy<DataSet_EquipSuite>(ref dataSet_EquipSuite);

            GeneralUtils.Destroy<DataSet_Shop>(ref dataSet_Shop);
            GeneralUtils.Destroy<DataSet_Item>(ref dataSet_Item);
            GeneralUtils.Destroy<DataSet_OneShotItem>(ref dataSet_OneShotItem);
            GeneralUtils.Destroy<DataSet_Card>(ref dataSet_Card);

            GeneralUtils.Destroy<DataSet_LevelLoot>(ref dataSet_LevelLoot);
            GeneralUtils.Destroy<DataSet_LootList>(ref dataSet_LootList);
            GeneralUtils.Destroy<DataSet_Chest>(ref dataSet_Chest);

            GeneralUtils.Destroy<DataSet_Endless>(ref dataSet_Endless);
            GeneralUtils.Destroy<DataSet_EndlessWave>(ref dataSet_EndlessWave);
            GeneralUtils.Destroy<DataSet_EndlessMonster>(ref dataSet_EndlessMonster);
            GeneralUtils.Destroy<DataSet_EndlessMonsterPos>(ref dataSet_EndlessMonsterPos);

            GeneralUtils.Destroy<DataSet_BossLevel>(ref dataSet_BossLevel);
            GeneralUtils.Destroy<DataSet_BossCalloutList>(ref dataSet_BossCalloutList);
            GeneralUtils.Destroy<DataSet_BossCallout>(ref dataSet_BossCallout);
            GeneralUtils.Destroy<DataSet_BossAreaGroup>(ref dataSet_BossAreaGroup);
            GeneralUtils.Destroy<DataSet_BossAreaList>(ref dataSet_BossAreaList);
            GeneralUtils.Destroy<DataSet_BossArea>(ref dataSet_BossShipArea);
            GeneralUtils.Destroy<DataSet_BossAreaPoint>(ref dataSet_BossShipPoint);
            GeneralUtils.Destroy<DataSet_BossAreaAttack>(ref dataSet_BossAreaAttack);

            GeneralUtils.Destroy<DataSet_BanWords>(ref dataSet_BanWords);
        }

        /// <summary>
        /// Returns default(LevelData) when the table is not loaded: null if LevelData is a class, a
        /// zero-filled value if it is a struct. The other single-record getters follow the same
        /// rule.
        /// </summary>
        public LevelData GetLevelData(uint id)
        {
            return dataSet_Level != null ? dataSet_Level.GetData(id) : default(LevelData);
        }

        /// <summary>
        /// Returns every level record for one theme, or null when the table is absent.
        /// </summary>
        public List<LevelData> GetLevelFromTheme(uint theme)
        {
            return dataSet_Level != null ? dataSet_Level.GetLevelFromTheme(theme) : null;
        }

        /// <summary>
        /// Resolves loot in two hops, first the level record, then the loot record named by its
        /// completedDrop. For example, level 1001 with completedDrop 5 returns loot record 5. If
        /// the level lookup returns a default record, its completedDrop is still used as the key.
        /// </summary>
        public LevelLootData GetLevelLootData(uint id)
        {
            LevelData level_data = GetLevelData(id);
            LevelLootData data = dataSet_LevelLoot != null ? dataSet_LevelLoot.GetData(level_data.completedDrop) : default(LevelLootData);

            return data;
        }

        /// <summary>
        /// Box loot uses a string key, unlike level loot, which is keyed by a level's
        /// completedDrop.
        /// </summary>
        public BoxLootData GetBoxLootData(string id)
        {
            return dataSet_LootList != null ? dataSet_LootList.GetData(id) : default(BoxLootData);
        }

        public EndlessData GetEndlessData(string id)
        {
            return dataSet_Endless != null ? dataSet_Endless.GetData(id) : default(EndlessData);
        }

        /// <summary>
        /// Picks a record from the endless set through RandomEndless; repeated calls can return
        /// different records.
        /// </summary>
        public EndlessData RandomEndlessData()
        {
            return dataSet_Endless != null ? dataSet_Endless.RandomEndless() : default(EndlessData);
        }

        public EndlessWaveData GetEndlessWaveData(int id)
        {
            return dataSet_EndlessWave != null ? dataSet_EndlessWave.GetData(id) : default(EndlessWaveData);
        }

        public EndlessMonsterList GetEndlessMonsterList(string id)
        {
            return dataSet_EndlessMonster != null ? dataSet_EndlessMonster.GetData(id) : default(EndlessMonsterList);
        }

        /// <summary>
        /// Returns the spawn positions stored under one index, or null when the position table is
        /// absent.
        /// </summary>
        public Vector2[] GetEndlessMonsterPosFromIndex(int index)
        {
            return dataSet_EndlessMonsterPos != null ? dataSet_EndlessMonsterPos.GetMonsterPosWithIndex(index) : null;
        }

        /// <summary>
        /// Two overloads of the boss level lookup share one set: this one selects by BOSS_TYPE, the
        /// next by numeric id.
        /// </summary>
        public BossLevelData GetBossLevelDataFromCategory(BOSS_TYPE type)
        {
            return dataSet_BossLevel != null ? dataSet_BossLevel.GetData(type) : default(BossLevelData);
        }

        public BossLevelData GetBossLevelDataFromId(uint id)
        {
            return dataSet_BossLevel != null ? dataSet_BossLevel.GetData(id) : default(BossLevelData);
        }

        /// <summary>
        /// The callout list is looked up by string id, while the callout actor list below is looked
        /// up by uint id in a separate table.
        /// </summary>
        public BossCalloutDataList GetBossCalloutList(string id)
        {
            return dataSet_BossCalloutList != null ? dataSet_BossCalloutList.GetData(id) : default(BossCalloutDataList);
        }

        public BossCalloutAcList GetBossCalloutActorList(uint id)
        {
            return dataSet_BossCallout != null ? dataSet_BossCallout.GetData(id) : default(BossCalloutAcList);
        }

        public BossAreaGroup GetBossAreaGroup(string id)
        {
            return dataSet_BossAreaGroup != null ? dataSet_BossAreaGroup.GetData(id) : default(BossAreaGroup);
        }

        public BossAreaList GetBossAreaList(int id)
        {
            return dataSet_BossAreaList != null ? dataSet_BossAreaList.GetData(id) : default(BossAreaList);
        }

        /// <summary>
        /// Returns the whole area set, not a record. Both switch cases only break, so MACHINE,
        /// PUPPET and any other type all get the same set from "DataSet_BossBoatArea". The result
        /// is null if that set is not loaded.
        /// </summary>
        public DataSet_BossArea GetBossArea(BOSS_TYPE type)
        {
            DataSet_BossArea boss_area_data = dataSet_BossShipArea;

            switch (type)
            {
            case BOSS_TYPE.MACHINE:
                break;

            case BOSS_TYPE.PUPPET:
                break;
            }

            return boss_area_data;
        }

        /// <summary>
        /// Same shape as GetBossArea: every boss type gets the single point set loaded from
        /// "DataSet_BossBoatPoint".
        /// </summary>
        public DataSet_BossAreaPoint GetBossAreaPoint(BOSS_TYPE type)
        {
            DataSet_BossAreaPoint boss_area_data = dataSet_BossShipPoint;

            switch (type)
            {
            case BOSS_TYPE.MACHINE:
                break;

            case BOSS_TYPE.PUPPET:
                break;
            }

            return boss_area_data;
        }

        /// <summary>
        /// Besides external callers, the BOSS_WIDE branch of GetActorPreloadList uses this to find
        /// the fx, hit and sfx of a wide attack.
        /// </summary>
        public BossAreaAttackData GetBossAreaAttackData(int id)
        {
            return dataSet_BossAreaAttack != null ? dataSet_BossAreaAttack.GetData(id) : default(BossAreaAttackData);
        }

        public ItemData GetItemData(string id)
        {
            return dataSet_Item != null ? dataSet_Item.GetData(id) : default(ItemData);
        }

        public OneShotItem GetOneShotItemData(uint id)
        {
            return dataSet_OneShotItem != null ? dataSet_OneShotItem.GetData(id) : default(OneShotItem);
        }

        /// <summary>
        /// Card records are found by the pair of star level and role level, not by a single id.
        /// </summary>
        public CardData GetCardData(int starLevel, int roleLevel)
        {
            return dataSet_Card != null ? dataSet_Card.GetData(starLevel, roleLevel) : default(CardData);
        }

        public ActorData GetActorData(uint id)
        {
            return dataSet_Actor != null ? dataSet_Actor.GetData(id) : default(ActorData);
        }

        /// <summary>
        /// Returns all actors of one category as an array, or null when the actor table is absent.
        /// </summary>
        public ActorData[] GetActorDataFromCategory(ACTOR_CATEGORY category)
        {
            return dataSet_Actor != null ? dataSet_Actor.GetDataFromCategory(category) : null;
        }

        /// <summary>
        /// Returns up to the requested count of actors of the given quality, as selected by the
        /// actor set; null when the table is absent.
        /// </summary>
        public ActorData[] GetActorDataFromQuality(int quality, int count)
        {
            return dataSet_Actor != null ? dataSet_Actor.GetDataFromQuality(quality, count) : null;
        }

        /// <summary>
        /// Maps each actor id listed for the level to its ActorData, keeping the same order and
        /// length. For example, ids [3, 8] give [actor 3, actor 8]. It returns null when the level
        /// has no id list. Unlike most getters here, it calls the level table without a null check,
        /// so that table must be loaded first.
        /// </summary>
        public ActorData[] GetMonsterDataFromLevel(uint levelId)
        {
            uint[] actors = dataSet_Level.GetActorIdInLevel(levelId);
            ActorData[] ret = null;
            if (actors != null)
            {
                ret = new ActorData[actors.Length];
                for(int i = 0; i < ret.Length; ++i)
                {
                    ret[i] = GetActorData(actors[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gathers every asset bundle name needed to show one actor: its role bundle, effect
        /// bundles, the bundles reached through its skills and skill chains, and those named by its
        /// animation key events. Helper methods add entries without full checks, and the same
        /// bundle can arrive from several paths, so the list is cleaned only at the end.
        /// </summary>
        public List<string> GetActorPreloadList(uint id)
        {
            List<string> preload_bundle_list = new List<string>();

            ActorData actor_data = GetActorData(id);

            // The list is still empty at this point, so the role bundle is always added first.
            if (!preload_bundle_list.Contains(actor_data.RoleBundleName))
            {
                preload_bundle_list.Add(actor_data.RoleBundleName);
            }

            // An effect id that is empty or equal to "0" means the actor has no such effect, and
            // the lookup is skipped.
            if (!string.IsNullOrEmpty(actor_data.RoleEffId) && !GeneralUtils.IsStringEqual(actor_data.RoleEffId, "0"))
            {
                FxData fx_data = GetFxData(actor_data.RoleEffId);
                preload_bundle_list.Add(fx_data.assetBundleName);
            }

            if (!string.IsNullOrEmpty(actor_data.FootEffId) && !GeneralUtils.IsStringEqual(actor_data.FootEffId, "0"))
            {
                FxData fx_data = GetFxData(actor_data.FootEffId);
                preload_bundle_list.Add(fx_data.assetBundleName);
            }

            if (!string.IsNullOrEmpty(actor_data.WeaponEffId) && !GeneralUtils.IsStringEqual(actor_data.WeaponEffId, "0"))
            {
                FxData fx_data = GetFxData(actor_data.WeaponEffId);
                preload_bundle_list.Add(fx_data.assetBundleName);
            }

            // normal skill
            if (actor_data.normalSkill != 0)
            {
                // A skill id of 0 means none. Skill-derived bundles come from
                // GetPreloadListFromSkill, which does not remove duplicates itself.
                preload_bundle_list.AddRange(GetPreloadListFromSkill(actor_data.normalSkill));
            }

            // skill
            if (actor_data.skills != null)
            {
                // For each listed skill, its own bundles are collected, then the chain is followed
                // through NextId.
                for (int i = 0; i < actor_data.skills.Count; ++i)
                {
                    uint skill_id = actor_data.skills[i];

                    preload_bundle_list.AddRange(GetPreloadListFromSkill(skill_id));

                    SkillData skill_data = GetSkillData(skill_id);
                    // Follows NextId until a record has 0. For example, skill 10 → 11 → 12 → 0
                    // adds the bundles of 11 and 12 after 10's. The chain must end in 0 for this
                    // loop to finish.
                    while (skill_data.NextId != 0)
                    {
                        preload_bundle_list.AddRange(GetPreloadListFromSkill(skill_data.NextId));
                        skill_data = GetSkillData(skill_data.NextId);
                    }
                }
            }

            // Each KeyEvents entry is an animation id. Every key data inside that animation's
            // events is checked for resources it triggers.
            if (actor_data.KeyEvents != null)
            {
                for (int i = 0; i < actor_data.KeyEvents.Count; ++i)
                {
                    AnimationData animationData = GetAnimationData(actor_data.KeyEvents[i]);

                    // events
                    if (animationData.Events != null)
                    {
                        for (int j = 0; j < animationData.Events.Count; ++j)
                        {
                            KeyEvent keyEvent = animationData.Events[j];

                            if (keyEvent.keyDatas != null)
                            {
                                for (int k = 0; k < keyEvent.keyDatas.Count; ++k)
                                {
                                    KeyData keydata = keyEvent.keyDatas[k];

                                    // KeyParam means something different for each type: an fx id,
                                    // an audio id, a gimmick id, or a boss area attack id. Types
                                    // not listed here add nothing.
                                    switch (keydata.KeyType)
                                    {
                                    // FX and SKILL share this branch, and both treat KeyParam as
                                    // an fx id. A bundle is added only when the fx record has a
                                    // non-empty id and KeyParam is not "0".
                                    case KEY_EVENT_TYPE.FX:
                                    case KEY_EVENT_TYPE.SKILL:
                                    {
                                        FxData fx_data = GetFxData(keydata.KeyParam);
                                        if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(keydata.KeyParam, "0"))
                                        {
                                            preload_bundle_list.Add(fx_data.assetBundleName);
                                        }
                                    }
                                    break;

                                    // KeyParam is an audio id here. It is skipped when the audio
                                    // record's id is empty or "0".
                                    case KEY_EVENT_TYPE.SFX:
                                    {
                                        AudioData auto_data = GetAudioData(keydata.KeyParam);
                                        if (!string.IsNullOrEmpty(auto_data.id) && !GeneralUtils.IsStringEqual(auto_data.id, "0"))
                                        {
                                            preload_bundle_list.Add(auto_data.bundleName);
                                        }
                                    }
                                    break;

                                    // KeyParam is parsed to an int gimmick id, and that gimmick's
                                    // already-cleaned bundle list is appended.
                                    case KEY_EVENT_TYPE.BOSS_GROUND:
                                    {
                                        preload_bundle_list.AddRange(GetPreloadListFromGimmick(GeneralUtils.ToInt(keydata.KeyParam)));
                                    }
                                    break;

                                    // KeyParam is parsed to an int area attack id. Its area fx,
                                    // its hit data (when non-zero) and its sfx each contribute a
                                    // bundle, each with its own guard.
                                    case KEY_EVENT_TYPE.BOSS_WIDE:
                                    {
                                        BossAreaAttackData attack_data = GetBossAreaAttackData(GeneralUtils.ToInt(keydata.KeyParam));
                                        FxData fx_data = GetFxData(attack_data.areaEfxId);
                                        if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                                        {
                                            preload_bundle_list.Add(fx_data.assetBundleName);
                                        }

                                        if (attack_data.hitData != 0)
                                        {
                                            preload_bundle_list.AddRange(GetPreloadListFromHit(attack_data.hitData));
                                        }

                                        AudioData auto_data = GetAudioData(attack_data.sfxId);
                                        if (!string.IsNullOrEmpty(auto_data.id) && !GeneralUtils.IsStringEqual(auto_data.id, "0"))
                                        {
                                            preload_bundle_list.Add(auto_data.bundleName);
                                        }
                                    }
                                    break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Empty names are removed before duplicates, so an empty string cannot survive as the
            // single kept copy.
            preload_bundle_list = GeneralUtils.RemoveListEmptyString(preload_bundle_list);

            // Removes repeated names. For example, two skills whose hits share one fx bundle add
            // it twice, and it appears once in the result.
            return GeneralUtils.RemoveListDuplicateString(preload_bundle_list);
        }

        /// <summary>
        /// Collects bundles from a skill's buff and its three hit ids (normal, crit, AOE), where 0
        /// means the slot is unused. It does not follow NextId and does not remove duplicates;
        /// GetActorPreloadList does both.
        /// </summary>
        public List<string> GetPreloadListFromSkill(uint id)
        {
            List<string> preload_bundle_list = new List<string>();

            SkillData skill_data = GetSkillData(id);
            if (skill_data.BuffID != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromBuff(skill_data.BuffID));
            }

            if (skill_data.NormalHitId != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromHit(skill_data.NormalHitId));
            }

            if (skill_data.CritHitId != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromHit(skill_data.CritHitId));
            }

            if (skill_data.AOE_HitId != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromHit(skill_data.AOE_HitId));
            }

            return preload_bundle_list;
        }

        /// <summary>
        /// Collects the bundles of one hit record: its buff (unless 0), its fx and its sfx. The
        /// result is not cleaned, so callers that need unique, non-empty names must filter it.
        /// </summary>
        public List<string> GetPreloadListFromHit(uint id)
        {
            List<string> preload_bundle_list = new List<string>();

            HitData hit_data = GetHitData(id);
            if (hit_data.Buf_Id != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromBuff(hit_data.Buf_Id));
            }

            // The fx bundle is added only when the fx record has a non-empty id that is not "0".
            if (!string.IsNullOrEmpty(hit_data.fxId))
            {
                FxData fx_data = GetFxData(hit_data.fxId);
                if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                {
                    preload_bundle_list.Add(fx_data.assetBundleName);
                }
            }

            // The sfx bundle is added whenever sfxId is non-empty. There is no check on the audio
            // record, so any empty name is left for the caller's cleanup.
            if (!string.IsNullOrEmpty(hit_data.sfxId))
            {
                AudioData auto_data = GetAudioData(hit_data.sfxId);
                preload_bundle_list.Add(auto_data.bundleName);
            }

            return preload_bundle_list;
        }

        /// <summary>
        /// Collects the bundles of one buff: up to two fx bundles and one audio bundle. Each is
        /// guarded by an empty-or-"0" check on both the id in the buff and the fx record found.
        /// </summary>
        public List<string> GetPreloadListFromBuff(uint id)
        {
            List<string> preload_bundle_list = new List<string>();

            BuffData buff_data = GetBuffData(id);

            if (!string.IsNullOrEmpty(buff_data.fxid) && !GeneralUtils.IsStringEqual(buff_data.fxid, "0"))
            {
                FxData fx_data = GetFxData(buff_data.fxid);
                if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                {
                    preload_bundle_list.Add(fx_data.assetBundleName);
                }
            }

            if (!string.IsNullOrEmpty(buff_data.fxid2) && !GeneralUtils.IsStringEqual(buff_data.fxid2, "0"))
            {
                FxData fx_data = GetFxData(buff_data.fxid2);
                if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                {
                    preload_bundle_list.Add(fx_data.assetBundleName);
                }
            }

            // Contains only stops the audio bundle from repeating an fx bundle already in this
            // short list; it does no wider deduplication.
            if (!string.IsNullOrEmpty(buff_data.sfxid) && !GeneralUtils.IsStringEqual(buff_data.sfxid, "0"))
            {
                AudioData audio_data = GetAudioData(buff_data.sfxid);
                if (!preload_bundle_list.Contains(audio_data.bundleName))
                {
                    preload_bundle_list.Add(audio_data.bundleName);
                }
            }

            return preload_bundle_list;
        }

        /// <summary>
        /// Collects the bundles of one gimmick: its main fx, its warning fx, its sfx and its hit
        /// data. Unlike the skill, hit and buff helpers, it cleans its own result, so the
        /// BOSS_GROUND branch can append it directly.
        /// </summary>
        public List<string> GetPreloadListFromGimmick(int id)
        {
            List<string> preload_bundle_list = new List<string>();

            GimmickData gimmick_data = GetGimmickData(id);

            if (!string.IsNullOrEmpty(gimmick_data.gimmickEfxId) && !GeneralUtils.IsStringEqual(gimmick_data.gimmickEfxId, "0"))
            {
                FxData fx_data = GetFxData(gimmick_data.gimmickEfxId);
                if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                {
                    preload_bundle_list.Add(fx_data.assetBundleName);
                }
            }

            if (!string.IsNullOrEmpty(gimmick_data.warningEfxId) && !GeneralUtils.IsStringEqual(gimmick_data.warningEfxId, "0"))
            {
                FxData fx_data = GetFxData(gimmick_data.warningEfxId);
                if (!string.IsNullOrEmpty(fx_data.id) && !GeneralUtils.IsStringEqual(fx_data.id, "0"))
                {
                    preload_bundle_list.Add(fx_data.assetBundleName);
                }
            }

            if (!string.IsNullOrEmpty(gimmick_data.sfxId) && !GeneralUtils.IsStringEqual(gimmick_data.sfxId, "0"))
            {
                AudioData audio_data = GetAudioData(gimmick_data.sfxId);
                if (!preload_bundle_list.Contains(audio_data.bundleName))
                {
                    preload_bundle_list.Add(audio_data.bundleName);
                }
            }

            // A hit id of 0 means none. The hit's own buff, fx and sfx bundles are appended before
            // the cleanup below.
            if (gimmick_data.hitData != 0)
            {
                preload_bundle_list.AddRange(GetPreloadListFromHit(gimmick_data.hitData));
            }

            // Empty names are removed first and duplicates second, the same order
            // GetActorPreloadList uses.
            preload_bundle_list = GeneralUtils.RemoveListEmptyString(preload_bundle_list);

            return GeneralUtils.RemoveListDuplicateString(preload_bundle_list);
        }

        /// <summary>
        /// Returns the monster records the level set holds for one level, or null when that set is
        /// absent.
        /// </summary>
        public MonsterData[] GetMonsterGroupFromLevel(uint levelId)
        {
            if (dataSet_Level == null)
            {
                return null;
            }

            return dataSet_Level.GetMonsterDataInLevel(levelId);
        }

        public BuffData GetBuffData(uint id)
        {
            return dataSet_Buff != null ? dataSet_Buff.GetData(id) : default(BuffData);
        }

        public SkillData GetSkillData(uint id)
        {
            return dataSet_Skill != null ? dataSet_Skill.GetData(id) : default(SkillData);
        }

        public GimmickData GetGimmickData(int id)
        {
            return dataSet_Gimmick != null ? dataSet_Gimmick.GetData(id) : default(GimmickData);
        }

        /// <summary>
        /// Returns null instead of an empty enumerator when the table is absent. Callers must check
        /// before calling MoveNext; the other enumerator getters behave the same way.
        /// </summary>
        public IEnumerator GetGimmickEnumerator()
        {
            return dataSet_Gimmick != null ? dataSet_Gimmick.GetEnumerator() : null;
        }

        public AudioData GetAudioData(string id)
        {
            return dataSet_Audio != null ? dataSet_Audio.GetData(id) : default(AudioData);
        }

        public FxData GetFxData(string id)
        {
            return dataSet_Fx != null ? dataSet_Fx.GetData(id) : default(FxData);
        }

        public MissionData GetMissionData(int id)
        {
            return dataSet_Mission != null ? dataSet_Mission.GetData(id) : default(MissionData);
        }

        public List<MissionData> GetMissionDataByCategory(MISSION_CATEGORY category)
        {
            return dataSet_Mission != null ? dataSet_Mission.GetDataByCategory(category) : null;
        }

        public IEnumerator GetMissionDataEnumerator()
        {
            return dataSet_Mission != null ? dataSet_Mission.GetEnumerator() : null;
        }

        /// <summary>
        /// Returns one AnimationData per KeyEvents id, in the same order. It returns null, not an
        /// empty list, when the actor has no key events.
        /// </summary>
        public List<AnimationData> GetAnimationDatasFromActorID(uint id)
        {
            ActorData actor_data = GetActorData(id);

            if (actor_data.KeyEvents == null || actor_data.KeyEvents.Count == 0)
            {
                return null;
            }

            List<AnimationData> animations = new List<AnimationData>();

            for (int i = 0; i < actor_data.KeyEvents.Count; ++i)
            {
                animations.Add(GetAnimationData(actor_data.KeyEvents[i]));
            }

            return animations;
        }

        public AnimationData GetAnimationData(string id)
        {
            return dataSet_Animation != null ? dataSet_Animation.GetData(id) : default(AnimationData);
        }

        public MonsterData GetMonsterData(string id)
        {
            return dataSet_Monster != null ? dataSet_Monster.GetData(id) : default(MonsterData);
        }

        public CameraData GetCameraData(string id)
        {
            return dataSet_Camera != null ? dataSet_Camera.GetData(id) : default(CameraData);
        }

        public HitData GetHitData(uint id)
        {
            return dataSet_Hit != null ? dataSet_Hit.GetData(id) : default(HitData);
        }

        public EquipData GetEquipData(uint id)
        {
            return dataSet_Equip != null ? dataSet_Equip.GetData(id) : default(EquipData);
        }

        public IEnumerator GetEquipEnumerator()
        {
            return dataSet_Equip != null ? dataSet_Equip.GetEnumerator() : null;
        }

        public EquipStatusData GetEquipStatusData(uint id)
        {
            return dataSet_EquipStatus != null ? dataSet_EquipStatus.GetData(id) : default(EquipStatusData);
        }

        public EquipSuiteData GetEquipSuiteData(uint id)
        {
            return dataSet_EquipSuite != null ? dataSet_EquipSuite.GetData(id) : default(EquipSuiteData);
        }

        public EquipSellData GetEquipSellData(string id)
        {
            return dataSet_EquipSell != null ? dataSet_EquipSell.GetData(id) : default(EquipSellData);
        }

        public EnhanceData GetEnhanceData(string id)
        {
            return dataSet_Enhance != null ? dataSet_Enhance.GetData(id) : default(EnhanceData);
        }

        public EnhancePrizeData GetEnhancePriceData(string id)
        {
            return dataSet_EnhancePrize != null ? dataSet_EnhancePrize.GetData(id) : default(EnhancePrizeData);
        }

        public EnhanceStatusData GetEnhanceStatusData(uint id)
        {
            return dataSet_EnhanceStatus != null ? dataSet_EnhanceStatus.GetData(id) : default(EnhanceStatusData);
        }

        public StatusUpData GetStatusUpData(uint id)
        {
            return dataSet_StatusUp != null ? dataSet_StatusUp.GetData(id) : default(StatusUpData);
        }

        public FormationBonusData GetFormationBonusData(uint id)
        {
            return dataSet_FormationBonus != null ? dataSet_FormationBonus.GetData(id) : default(FormationBonusData);
        }

        public FormationBonusData[] GetFormationBonusSet()
        {
            return dataSet_FormationBonus != null ? dataSet_FormationBonus.GetDataSet() : null;
        }

        public FormationBonusData[] GetFormationBonusDataByType(FORMATION_BONUS_TYPE type)
        {
            return dataSet_FormationBonus != null ? dataSet_FormationBonus.GetDataByType(type) : null;
        }

        public PrizeData GetPrizeData(uint id)
        {
            return dataSet_Prize != null ? dataSet_Prize.GetData(id) : default(PrizeData);
        }

        /// <summary>
        /// The prize set receives the rank type first, the reverse of this method's parameter
        /// order.
        /// </summary>
        public PrizeData[] GetPrizeDataFromCategory(PRIZE_TYPE prizeType, PRIZE_RANK_TYPE rankType)
        {
            return dataSet_Prize != null ? dataSet_Prize.GetDataFromCategory(rankType, prizeType) : null;
        }

        public ShopData[] GetShopDataByCategory(SHOP_ITEM_CATEGORY category)
        {
            return dataSet_Shop != null ? dataSet_Shop.GetDataByType(category) : null;
        }

        public ShopData GetShopData(int id)
        {
            return dataSet_Shop != null ? dataSet_Shop.GetData(id) : default(ShopData);
        }

        public IEnumerator GetShopEnumerator()
        {
            return dataSet_Shop != null ? dataSet_Shop.GetEnumerator() : null;
        }

        /// <summary>
        /// Converts an exp total to a level for the given key. It returns -1 when the table is
        /// absent, so callers can tell a missing table from a real level.
        /// </summary>
        public int GetLevelFromExp(string id, int exp)
        {
            return dataSet_LevelUp != null ? dataSet_LevelUp.GetLevelFromExp(id, exp) : -1;
        }

        /// <summary>
        /// Returns the exp for a level under the given key, or 0 when the table is absent.
        /// </summary>
        public int GetMaxExpByLevel(string id, int level)
        {
            return dataSet_LevelUp != null ? dataSet_LevelUp.GetExpFromLevel(id, level) : 0;
        }

        public IEnumerator GetLevelEnumerator()
        {
            return dataSet_Level != null ? dataSet_Level.GetEnumerator() : null;
        }

        /// <summary>
        /// Returns the count the actor set computes for countBy, or 0 when the table is absent.
        /// </summary>
        public int GetActorCount(int countBy)
        {
            return dataSet_Actor != null ? dataSet_Actor.GetCount(countBy) : 0;
        }

        public IEnumerator GetActorEnumerator()
        {
            return dataSet_Actor != null ? dataSet_Actor.GetEnumerator() : null;
        }

        /// <summary>
        /// Returns false when no ban word list was loaded, so every string passes in that case.
        /// </summary>
        public bool IsBanWords(string s)
        {
            return dataSet_BanWords != null ? dataSet_BanWords.Contain(s) : false;
        }

        public ChestData GetChestData(int id)
        {
            return dataSet_Chest != null ? dataSet_Chest.GetData(id) : default(ChestData);
        }

        public TutorialRewardData GetTutorialRewardData(int tutorialId)
        {
            return dataSet_TutorialReward != null ? dataSet_TutorialReward.GetData(tutorialId) : default(TutorialRewardData);
        }

        /// <summary>
        /// Reads shop record 51 and reports whether id equals any of its three condition fields.
        /// For example, with conditions 7, 12 and 30, id 12 gives true and id 9 gives false.
        /// </summary>
        public bool IsHeroFromTutorialShop(int id)
        {
            var tutorial_shop = GetShopData(51);

            return (tutorial_shop.condition1 == id || tutorial_shop.condition2 == id || tutorial_shop.condition3 == id);
        }

        public LandRewardData GetLandRewardData(int id)
        {
            return dataSet_LandReward != null ? dataSet_LandReward.GetData(id) : default(LandRewardData);
        }

        /// <summary>
        /// Returns a list of records for one id, or null when the table is absent.
        /// </summary>
        public List<RechangeData> GetRechangeData(uint id)
        {
            return dataSet_Rechange != null ? dataSet_Rechange.GetData(id) : null;
        }

        public ChargeConsumeData GetChargeConsumeDataByID(uint id)
        {
            return dataSet_ChargeConsume != null ? dataSet_ChargeConsume.GetDataByID(id) : default(ChargeConsumeData);
        }

        public ChargeConsumeData[] GetChargeConsumeDataFromType(uint type)
        {
            return dataSet_ChargeConsume != null ? dataSet_ChargeConsume.GetDataFromType(type) : null;
        }

        /// <summary>
        /// Returns the records for one week id as an array, or null when the table is absent.
        /// </summary>
        public WeeklyData[] GetWeeklyDataFromWeek(byte weekID)
        {
            return dataSet_Weekly != null ? dataSet_Weekly.GetDataFromWeek(weekID) : null;
        }

        public ActivityData GetActivityData(uint ID)
        {
            return dataSet_Activity != null ? dataSet_Activity.GetData(ID) : default(ActivityData);
        }

        public ActivityData[] GetActivityList()
        {
            return dataSet_Activity != null ? dataSet_Activity.GetActivityList() : null;
        }

        public BlessAchievementData[] GetBlessAchievementDataList()
        {
            return dataSet_BlessAchievement != null ? dataSet_BlessAchievement.GetDataArray() : null;
        }

        public BountyMissionData GetBountyMissionData(uint ID)
        {
            return dataSet_BountyMission != null ? dataSet_BountyMission.GetData(ID) : default(BountyMissionData);
        }

        public BlackMarketData GetBlackMarketData(uint ID)
        {
            return dataSet_BlackMarket != null ? dataSet_BlackMarket.GetData(ID) : default(BlackMarketData);
        }

        public BountyMonsterData GetBountyMonsterData(uint ID)
        {
            return dataSet_BountyMonsters != null ? dataSet_BountyMonsters.GetData(ID) : default(BountyMonsterData);
        }

        /// <summary>
        /// Looks up a record in the table loaded from "DataSet_PieceOfSome" by int id.
        /// </summary>
        public FragmentItemData GetFragmentItemData(int id)
        {
            return dataSet_Fragment != null ? dataSet_Fragment.GetData(id) : default(FragmentItemData);
        }

        #endregion /////////////////////////////////////////////////////////////////////////////
    }
}
