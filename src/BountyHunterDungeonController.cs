using System.Collections.Generic;
using UnityEngine;
using Game;
using Game.Data;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// Bounty hunter dungeon controller.
/// </summary>
public class BountyHunterDungeonController : DungeonController
{
	/// <summary>
	/// The bounty monster infos.
	/// </summary>
	private BountyMonsterInfo[] bountyMonsterInfos;
	
	/// <summary>
	/// The bounty box infos.
	/// </summary>
	private BountyBoxInfo[] bountyBoxInfos;
	
	/// <summary>
	/// The bounty monsters in first area.
	/// </summary>
	private int bountyMonstersInFirstArea;
	
	/// <summary>
	/// The bounty boxes in first area.
	/// </summary>
	private int bountyBoxesInFirstArea;
	
	/// <summary>
	/// The source of property.
	/// </summary>
	private ActorDataBase propertySource;
	
	/// <summary>
	/// The bounty monsters.
	/// </summary>
	private List<Actor> bountyMonsters = new List<Actor>();
	
	/// <summary>
	/// The bounty boxes.
	/// </summary>
	private List<Chest> bountyBoxes = new List<Chest>();
	
	/// <summary>
	/// The actor bounty map.
	/// </summary>
	private Dictionary<Actor, BountyMonsterInfo> actorBountyMap = new Dictionary<Actor, BountyMonsterInfo>();
	
	/// <summary>
	/// The chest bounty map.
	/// </summary>
	private Dictionary<Chest, BountyBoxInfo> chestBountyMap = new Dictionary<Chest, BountyBoxInfo>();
	
	/// <summary>
	/// Init this controller.
	/// </summary>
	public override void Init ()
	{
		// Load data.
		UserData userData = FriendManager._Get.userData;
		
		// Get team.
		List<HeroDataBase> heroList = new List<HeroDataBase>();
		// Team slots are 1-based here. Empty slots are skipped, and heroList[0] below requires at
		// least one filled slot.
		for (int i = 0 ; i < Constant._Max_TeamHerosCount ; ++ i)
		{
			HeroDataBase heroInfo = FriendManager._Get.GetMyCharacterDataBySlotIndex(i + 1);
			if (null == heroInfo)
			{
				continue;
			}
			
			heroList.Add(heroInfo);
		}
		
		// Sort and get the strongest one.
		heroList.Sort(SortSourceHero);
		// After sorting, index 0 is the hero with the highest quality, and among equal quality the
		// highest level. Bounty monster stats scale from this hero.
		propertySource = heroList[0];
		
		// Bounty monster.
		this.bountyMonsterInfos = userData._BountyHunters.GetBountyMonstersInDungeon(LevelManager._CurrentId);
		if (this.bountyMonsterInfos.Length > 0)
		{
			// The first area.
			this.bountyMonstersInFirstArea = UnityEngine.Random.Range(1, 1000);
			// A roll of 1 to 999, taken modulo the count plus one, gives 1 to Length. With 3 infos
			// and a roll of 500 the result is 3, so all of them go to area 1. Area 1 always gets
			// at least one.
			this.bountyMonstersInFirstArea = this.bountyMonstersInFirstArea % bountyMonsterInfos.Length + 1;
		}
		
		// Bounty box.
		this.bountyBoxInfos = userData._BountyHunters.GetBountyBoxesInDungeon(LevelManager._CurrentId);
		if (this.bountyBoxInfos.Length > 0)
		{
			// The first area.
			this.bountyBoxesInFirstArea = UnityEngine.Random.Range(1, 1000);
			this.bountyBoxesInFirstArea = this.bountyBoxesInFirstArea % this.bountyBoxInfos.Length + 1;
		}
		
		// Init parent.
		base.Init();
	}
	
	/// <summary>
	/// Kills the enemy.
	/// </summary>
	/// <param name='ac'>
	/// Actor.
	/// </param>
	public override void KillEnemy (Actor ac)
	{
		// The bounty monster.
		if (this.IsBountyMonster(ac))
		{
			// Notify.
			InterfaceManager.DispatchEvent("Activate.BountyWindow", 
				HashParameters.Build("hunterType", this.actorBountyMap[ac].hunterType, "onComplete", new System.Action(() => 
				{
					// The map entry is never removed, so this lookup still works when the window
					// completes after the monster has left bountyMonsters.
					BountyMissionData missionData = this.actorBountyMap[ac].rewardData;
					this.CreateDropItem(ac, ref missionData);
				})
			));
			
			// The monster is removed right away so IsAllEnemyClear does not wait for the bounty
			// window. The drop spawns later, at the position the object has when the window
			// completes.
			this.bountyMonsters.Remove(ac);
		}
		
		// Execute parent.
		base.KillEnemy(ac);
	}
	
	/// <summary>
	/// The boss takes every enemy with it; a bounty monster among them dies as a bounty monster.
	/// </summary>
	public override void KillAllEnemy()
	{
		foreach (Actor ac in this.bountyMonsters.ToArray())
		{
			this.KillEnemy(ac);
		}
		base.KillAllEnemy();
	}
	
	/// <summary>
	/// Gets the preload list.
	/// </summary>
	/// <returns>
	/// The preload list.
	/// </returns>
	protected override List<string> GetPreloadList ()
	{
		// Get parent.
		List<string> list = base.GetPreloadList ();
		// Bounty monsters preload by the role of the actor named in arg2, matching what
		// CreateBountyMonster spawns.
		if (null != this.bountyMonsterInfos)
		{
			for (int i = 0 ; i < this.bountyMonsterInfos.Length ; ++i)
			{
				// Monster data.
				ActorData monsterData = DataManager._Get.GetActorData(this.bountyMonsterInfos[i].monsterData.arg2);
				
				// List.
				list.AddRange(DataManager._Get.GetActorPreloadList(monsterData.RolePID));
			}
		}
		
		// Chest assets are preloaded whenever the box array exists, even when it is empty.
		if (null != this.bountyBoxInfos)
		{
			// List.
			list.Add("Chest");
		}
		
		return list;
	}
	
	/// <summary>
	/// Enters the area.
	/// </summary>
	/// <param name='areaIndex'>
	/// Area index.
	/// </param>
	protected override void EnterArea(int areaIndex)
	{
		// Parent.
		base.EnterArea(areaIndex);
		
		// Area info.
		AreaInfo areaInfo = this.GetAreaInfo(areaIndex); 
        if (null == areaInfo)
		{
			return;
		}
		
		// Group count.
		MonsterData monsterData = areaInfo.monsterData;
		int totalGroupCount = 0;
		// Bounty groups are numbered after the area's own groups. Groups 0, 2 and 1 give 3, so
		// bounty entries get group ids 3, 4 and so on. An area with no monsters starts at 0.
		if (monsterData.Num > 0)
		{
	        for (int i = 0; i < monsterData.groupData.Count; i++)
			{
	            totalGroupCount = Mathf.Max(totalGroupCount, monsterData.groupData[i].Group);
	        }
			totalGroupCount++;
		}
		
		// According to the region to create.
		if (areaIndex == 1)
		{
			// Area 1 spawns the first N entries and area 2 spawns the rest. Other areas spawn no
			// bounty entries.
			for (int i = 0 ; i < this.bountyMonstersInFirstArea ; ++i)
			{
				// Create monster by data.
	            this.CreateBountyMonster(i, totalGroupCount + i, areaInfo);
			}
			
			for (int i = 0 ; i < this.bountyBoxesInFirstArea ; ++i)
			{
				this.CreateBountyBox(i, totalGroupCount + i, areaInfo);
			}
			
		}
		else if (areaIndex == 2)
		{
			for (int i = this.bountyMonstersInFirstArea ; i < this.bountyMonsterInfos.Length ; ++i)
			{
				// Create monster by data.
	            this.CreateBountyMonster(i, totalGroupCount + i, areaInfo);
			}
			
			for (int i = this.bountyBoxesInFirstArea ; i < this.bountyBoxInfos.Length ; ++i)
			{
				this.CreateBountyBox(i, totalGroupCount + i, areaInfo);
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is bounty monster the specified actor.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is bounty monster the specified actor; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='actor'>
	/// Actor.
	/// </param>
	private bool IsBountyMonster(Actor actor)
	{
		return this.bountyMonsters.Contains(actor);
	}
	
	/// <summary>
	/// Determines whether this instance is bounty box the specified chest.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is bounty box the specified chest; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='chest'>
	/// Chest.
	/// </param>
	private bool IsBountyBox(Chest chest)
	{
		return this.bountyBoxes.Contains(chest);
	}
	
	
	
	
	/// <summary>
	/// Creates the drop item.
	/// </summary>
	/// <param name='objInstance'>
	/// Object instance.
	/// </param>
	/// <param name='rewardData'>
	/// Reward data.
	/// </param>
	private void CreateDropItem(ObjectInstance objInstance, ref BountyMissionData rewardData)
	{
		// Icon resource.
		string iconAtlas = string.Empty;
		string iconSprite = string.Empty;
		string name = string.Empty;
		// The param meaning depends on the reward type. For fragments, param2 is the id and param1
		// the amount shown. For a whole hero or equipment, param1 is the id; for silver, the amount.
		switch (rewardData.rewardType)
		{
			case MISSION_REWARD.HERO_FRAG:
			{
				// Actor data.
				ActorData actorData = DataManager._Get.GetActorData(rewardData.param2);
				iconAtlas = actorData.RoleUIAtlas;
				iconSprite = actorData.RoleUISprite;
				name = string.Format(Localization.Localize("UI_BOUNTY_HERO_FRAG"), 
					actorData.RoleName, rewardData.param1);
				break;
			}
			
			case MISSION_REWARD.HERO:
			{
				// Actor data.
				ActorData actorData = DataManager._Get.GetActorData(rewardData.param1);
				iconAtlas = actorData.RoleUIAtlas;
				iconSprite = actorData.RoleUISprite;
				name = actorData.RoleName;
				break;
			}
			
			case MISSION_REWARD.EQUIPMENT:
			{
				// Equip data.
				EquipData equipData = DataManager._Get.GetEquipData(rewardData.param1);
				iconAtlas = equipData.atlasName;
				iconSprite = equipData.spriteName;
				name = equipData.name;
				break;
			}
			
			case MISSION_REWARD.EQUIP_FRAG:
			{
				// Equip data.
				EquipData equipData = DataManager._Get.GetEquipData(rewardData.param2);
				iconAtlas = equipData.atlasName;
				iconSprite = equipData.spriteName;
				name = string.Format(Localization.Localize("UI_BOUNTY_EQUIP_FRAG"), 
					equipData.name, rewardData.param1);
				break;
			}
			
			case MISSION_REWARD.GOLD:
			{
				iconAtlas = "CommonAtlas";
				iconSprite = "jinbi1";
				name = string.Format("{0}x{1}", Localization.Localize("UI_COMMON_SILVER"), rewardData.param1);
				break;
			}
		}
		
		// Create.
        this.CreateUIDropItem<BounceDrop>(objInstance._CachedTransform.position + Vector3.up * 2.0f, iconAtlas, iconSprite, name);
	}
	
	/// <summary>
	/// Determines whether this instance is all enemy clear.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is all enemy clear; otherwise, <c>false</c>.
	/// </returns>
	public override bool IsAllEnemyClear ()
	{
		// The dungeon counts as clear only after every bounty box and bounty monster is gone as
		// well.
		return base.IsAllEnemyClear() && this.bountyBoxes.Count == 0 && 0 == this.bountyMonsters.Count;  
	}
	
	/// <summary>
	/// Kills the chest.
	/// </summary>
	/// <param name='chest'>
	/// Chest.
	/// </param>
	public void KillChest(Chest chest)
	{	
		// Bounty box.
		if (this.bountyBoxes.Contains(chest))
		{
			// Notify.
			InterfaceManager.DispatchEvent("Activate.BountyWindow", 
				HashParameters.Build("hunterType", this.chestBountyMap[chest].hunterType, "onComplete", new System.Action(() => 
				{
					// Reward data.
					BountyMissionData missionData = this.chestBountyMap[chest].rewardData;
					
					// Create drop.
					this.CreateDropItem(chest, ref missionData);
				})
			));
			
			// Only bounty boxes open the window. Like KillEnemy, the map entry is kept so the
			// delayed callback can read the reward.
			this.bountyBoxes.Remove(chest);

			// The last box of an area, like its last enemy, reveals the end point.
			this.RevealEndPoint();
		}
	}
	
	
	
	
	
	/// <summary>
	/// An area with no monster data spawns no box, and the matching bounty entry is never placed.
	/// </summary>
	private void CreateBountyBox(int index, int groupIndex, AreaInfo info)
	{
		MonsterData monsterData = info.monsterData;
		if (monsterData.Num > 0)
		{
			GroupData data = monsterData.groupData[UnityEngine.Random.Range(0, monsterData.groupData.Count)];

            Vector3 position = info.areaRoot.transform.position;

            Vector3 vPos = new Vector3(data.X, 0.0f, data.Z) + position;
            UnityUtils.SampleTerrainPosition(ref vPos, Constant._NavLayerBit_Walkable, 10.0f);
			
            // Chests use chest id 1, face a random direction, and stand on ground sampled within
            // 10 units of a random group point.
            Chest chest = ObjectManager._Get.CreateChest(1, vPos, 
                Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f));

			// Bounty.
			this.chestBountyMap.Add(chest, this.bountyBoxInfos[index]);
			
            UnityUtils.ChangeLayer(chest._CachedGameObject, Constant._LayerBit_Enemy);
            chest._CachedGameObject.tag = Constant._Tag_Chest;
            
            chest._CachedTransform.parent = enemyRootNode;

            chest.Init(DataManager._Get.GetChestData(1));
			this.bountyBoxes.Add(chest);
		}
	}
	
	/// <summary>
	/// Creates the monster.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	/// <param name='groupIndex'>
	/// Group index.
	/// </param>
	/// <param name='info'>
	/// Info.
	/// </param>
	private void CreateBountyMonster(int index, int groupIndex, AreaInfo info)
	{
		// An area with no monster data spawns no monster, and that bounty entry is never placed.
		MonsterData monsterData = info.monsterData;
		if (monsterData.Num > 0)
		{
			GroupData data = monsterData.groupData[UnityEngine.Random.Range(0, monsterData.groupData.Count)];

            Vector3 position = info.areaRoot.transform.position;

            Vector3 vPos = new Vector3(data.X, 0.0f, data.Z) + position;
			MonsterDataBase monsterInfo = new MonsterDataBase();
			monsterInfo._ID = this.bountyMonsterInfos[index].monsterData.arg2;
         

            // Unlike chests, this position is not sampled onto the terrain.
            Actor ac = CreateActor(monsterInfo._ID, vPos, Quaternion.identity, enemyRootNode, 
                Constant._Tag_Monster, Constant._LayerBit_Enemy);

            PropertyComponent property = UnityUtils.AddComponent<PropertyComponent>(ac._CachedGameObject);
			
			// Init property.
            Formula.InitBountyMonsterProperty(ref property, this.propertySource, (int)this.bountyMonsterInfos[index].missionQuality);
            property.Init(ac);
            
			// Record.
			this.actorBountyMap.Add(ac, this.bountyMonsterInfos[index]);
			
			// The monster takes the facing of the group point it borrowed.
			ac._CachedTransform.Rotate(Vector3.up, data.FaceAroundY);
			
            ac.Init(monsterInfo);
			// Bounty monsters are drawn at 1.5 times their data scale.
			ac.SetScale(Vector3.one * monsterInfo._ActorData.scale * 1.5f);    
            ac.SetGroupID(groupIndex);
			
            enemyActors.Add(ac);
			this.bountyMonsters.Add(ac);
			
			// Notify.
			InterfaceManager.DispatchEvent("Activate.Name",
				HashParameters.Build("actor", ac, "name", this.bountyMonsterInfos[index].monsterData.name)
			);
		}
	}
	
	/// <summary>
	/// Sorts the hero.
	/// </summary>
	/// <returns>
	/// The hero.
	/// </returns>
	/// <param name='a'>
	/// A.
	/// </param>
	/// <param name='b'>
	/// B.
	/// </param>
	private int SortSourceHero(ActorDataBase a, ActorDataBase b)
	{
		// Nulls sort last. Higher quality comes first, then higher level. Equal heroes compare as
		// 0.
		if (null == a)
		{
			return 1;
		}
		
		if (null == b)
		{
			return -1;
		}
		
		if (a == b)
		{
			return 0;
		}
		
		if (a._ActorData.RoleQuality > b._ActorData.RoleQuality)
		{
			return -1;
		}
		
		if (a._ActorData.RoleQuality < b._ActorData.RoleQuality)
		{
			return 1;
		}
		
		if (a._Level > b._Level)
		{
			return -1;
		}
		
		if (a._Level < b._Level)
		{
			return 1;
		}
		
		return 0;
	}
}
