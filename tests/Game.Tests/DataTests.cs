using System;
using System.IO;
using Engine.Utility;
using Game.Context;
using Game.Data;
using Game.Extension;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The data tables: DataManager loads them through CoreContext.InitManager from the shipped
	/// StreamingAssets/Data files (copied beside the test assembly), and the tables read their JSON
	/// rows as the row structs define them.
	/// </summary>
	[Collection("Game")]
	public class DataTests
	{
		[Fact]
		public void TablesLoadFromTheShippedFiles()
		{
			string root = AppContext.BaseDirectory;
			UnityEngine.PlayerLoop.DataRoot = root;
			Assert.True(File.Exists(Path.Combine(root, "StreamingAssets", "Data", "DataSet_Chest.json")));

			// The start scene's settings: data read from <streamingAssetsPath>/Data/<name>.json.
			if (null == AppManager._Get.settings)
			{
				AppSetting settings = new AppSetting();
				settings._Mode = APP_MODE.DEBUG;
				settings._Platform = PLATFORM_PROVIDER.INTERNAL;
				settings._AssetSource = ASSET_SOURCE.LOCAL;
				settings._DataSource = DATA_SOURCE.LOCAL;
				settings._AppVersion = "1.0";
				AppManager._Get.settings = settings;
			}
			// AppManager sets up the net manager (the chat manager of InitManager registers with it).
			NetManager._Get.Init();
			TSingleton<CoreContext>._Get.InitManager();
			DataManager data = TSingleton<DataManager>._Get;

			// The heroes of the offline login, the login reward hero, and the last table of the
			// load list (a file that fails to load leaves every later table empty).
			Assert.Equal(162u, data.GetActorData(162).RolePID);
			Assert.Equal(176u, data.GetActorData(176).RolePID);
			Assert.Equal(18u, data.GetActorData(18).RolePID);
			Assert.Equal(1, data.GetChestData(1).id);
			Assert.NotNull(data.GetBlessAchievementDataList());
			Assert.True(data.IsBanWords("Admin01"));

			// The tutorial dungeon: its monsters, its loot, a hero's skill hit and bundles.
			ActorData[] monsters = data.GetMonsterDataFromLevel(Constant._TutorialLevelId);
			Assert.NotEmpty(monsters);
			Assert.All(monsters, monster => Assert.NotEqual(0u, monster.RolePID));
			Assert.True(data.GetLevelLootData(Constant._TutorialLevelId).exp > 0);
			SkillData normalSkill = data.GetSkillData(data.GetActorData(162).normalSkill);
			Assert.Equal(100f, data.GetHitData(normalSkill.NormalHitId).DamageMul);
			Assert.Contains("Act_ZhaoYun", data.GetActorPreloadList(162));

			// The card level-up opens the item shop on these goods.
			ShopData[] items = data.GetShopDataByCategory(SHOP_ITEM_CATEGORY.ITEM);
			foreach (int id in new[] { 12, 53, 54 })
			{
				Assert.Contains(items, item => item.id == id);
			}
		}

		[Fact]
		public void IntTablesAndLevelBoundariesReadAsWritten()
		{
			// LitJson can't fill int[,]: the rows [attack, defence, hp] are copied, with maxLevel
			// rows at least (a missing row stays zero).
			DataSet_StatusUp status = new DataSet_StatusUp();
			status.Init("[{\"id\": 1, \"maxLevel\": 3, \"properties\": [[0, 0, 0], [8, 3, 40]]}]");
			StatusUpData row = status.GetData(1);
			Assert.Equal(3, row.properties.GetLength(0));
			Assert.Equal((int)PROPERTY_TYPE.MAX, row.properties.GetLength(1));
			Assert.Equal(40, row.properties[1, (int)PROPERTY_TYPE.HP]);
			Assert.Equal(3, Formula.GetLevelBonus(2, ref row, PROPERTY_TYPE.DEFENCE));
			Assert.Equal(0, row.properties[2, (int)PROPERTY_TYPE.ATTACK]);

			// expTable gives the experience at which each level ends: that amount already counts
			// for the next level (a card level-up sends it), and the top level holds.
			DataSet_LevelUp exp = new DataSet_LevelUp();
			exp.Init("[{\"id\": \"3\", \"quality\": 3, \"expTable\": {\"1\": 100, \"2\": 300, \"3\": 600}}]");
			Assert.Equal(1, exp.GetLevelFromExp("3", 0));
			Assert.Equal(1, exp.GetLevelFromExp("3", 99));
			Assert.Equal(2, exp.GetLevelFromExp("3", 100));
			Assert.Equal(2, exp.GetLevelFromExp("3", 299));
			Assert.Equal(3, exp.GetLevelFromExp("3", 5000));
			Assert.Equal(300, exp.GetExpFromLevel("3", 2));
		}
	}
}
