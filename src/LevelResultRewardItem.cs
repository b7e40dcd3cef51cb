/*
 * Shows a single battle reward in one of three visual groups: a character card, a generic "coin"
 * row, or an equipment item. Init hides every group, then switches on the loot type to fill
 * exactly one of them from the reward's params and DataManager lookups. SetPosition reuses the
 * stored data to redraw the entry. It then slides the entry upward while fading it in. For the
 * selected entry it also waits for the tween and forwards the data and x position to the shared
 * player-info panel.
 */
using System.Collections;
using UnityEngine;
using Game.Data;
using Game.Context.Item;

public class LevelResultRewardItem : MonoExtension
{
  public GameObject characterItem;
  public ImageGrouper characterGrade;
  public LevelResultPlayerRewardInfo playerInfo;
  public UILabel characterLabel;
  public UISprite characterSprite;
  public UISprite qualitySprite;
  public GameObject coinItem;
  public UILabel coinDescLabel;
  public UILabel coinLabel;
  public UISprite coinSprite;
  public GameObject itemItem;
  public ImageGrouper itemGrade;
  public UILabel itemLabel;
  public UISprite itemSprite;

  /// <summary>
  /// Stored by Init and read again by SetPosition and ShowRoutine, so Init must run before either
  /// of them.
  /// </summary>
  private LevelResultRewardData thisData;

  /// <summary>
  /// Hide runs first so a reused entry drops whatever group it showed before. Loot types not listed
  /// in the switch leave every group hidden. Fragments are the only type that also reads param2.
  /// </summary>
  public void Init(LevelResultRewardData data)
  {
    thisData = data;
    Hide();
    switch (data.type)
    {
    case LOOT_TYPE.LT_SILVER:
      SetCoin(data.param1);
      break;
    case LOOT_TYPE.LT_LEVELCARD1:
      SetLVCard(LOOT_TYPE.LT_LEVELCARD1, data.param1);
      break;
    case LOOT_TYPE.LT_LEVELCARD2:
      SetLVCard(LOOT_TYPE.LT_LEVELCARD2, data.param1);
      break;
    case LOOT_TYPE.LT_LEVELCARD3:
      SetLVCard(LOOT_TYPE.LT_LEVELCARD3, data.param1);
      break;
    case LOOT_TYPE.LT_EQUIPMENT:
      SetItem(data.param1);
      break;
    case LOOT_TYPE.LT_EQUIPMENTFRAG:
      SetFragment(data.param1, data.param2);
      break;
    case LOOT_TYPE.LT_HERO:
      SetCharacter(data.param1);
      break;
    }
  }

  /// <summary>
  /// Calling Init again redraws the entry from the stored data. Removing any running move and alpha
  /// tweens stops repeated calls from stacking animations.
  /// </summary>
  public void SetPosition(Vector2 pos, bool selected)
  {
    Init(thisData);
    Interface.RemoveEffect<TweenMoveShowEffect>(_CachedGameObject, true);
    Interface.RemoveEffect<TweenAlphaEffect>(_CachedGameObject, true);
    // Only x and y come from pos; z keeps its current value so draw depth is unchanged.
    _CachedTransform.position = new Vector3(pos.x, pos.y, _CachedTransform.position.z);
    Vector3 p = _CachedTransform.localPosition;
    // The target is 270 local units above the placed position. The move tween then travels from
    // there to there over 0.5 s.
    p.y += 270;
    TweenMoveShowEffect effect = Interface.AddEffect<TweenMoveShowEffect>(_CachedGameObject, true, null, delegate(object obj) {
      TweenMoveShowEffect tween = (TweenMoveShowEffect)obj;
      tween._MoveFrom = _CachedTransform.localPosition;
      tween._MoveTo = p;
      tween._LastTime = 0.5f;
      // The selected entry starts at once; the others wait 0.3 s, so the selected one leads.
      tween._DelayTime = selected ? 0 : 0.3f;
    });
    Interface.AddEffect<TweenAlphaEffect>(_CachedGameObject, true, null, delegate(object obj) {
      TweenAlphaEffect tween = (TweenAlphaEffect)obj;
      tween._AlphaFrom = 0;
      tween._AlphaTo = 1;
      tween._LastTime = 0.5f;
      tween._DelayTime = selected ? 0 : 0.3f;
    }, effect);
    // Only the selected entry pushes its data to playerInfo, after the tween has played.
    if (selected) StartCoroutine(ShowRoutine());
  }

  /// <summary>
  /// The coin group is shared by coins, level cards and fragments, so these three calls cover every
  /// visual state.
  /// </summary>
  public void Hide()
  {
    NGUITools.SetActiveSelf(characterItem, false);
    NGUITools.SetActiveSelf(coinItem, false);
    NGUITools.SetActiveSelf(itemItem, false);
  }

  void SetCoin(uint coin)
  {
    NGUITools.SetActiveSelf(coinItem, true);
    Interface.ChangeSprite(coinSprite, "CommonAtlas", "jinbi1");
    GameLayerInterface.SetLabelText(coinDescLabel, Localization.Localize("UI_PVE_RESULT_COIN"));
    // The format adds thousands separators: 1234567 shows as "1,234,567", and 0 still shows as "0"
    // because of the trailing 0.
    GameLayerInterface.SetLabelText(coinLabel, string.Format("{0:#,###0}", coin));
  }

  /// <summary>
  /// Uses the coin group with a card icon and a localized count text in place of a coin amount.
  /// </summary>
  void SetLVCard(LOOT_TYPE lvCard, uint count)
  {
    NGUITools.SetActiveSelf(coinItem, true);

    // Only the three card types set an icon and description; any other value keeps whatever the
    // coin group showed before.
    switch (lvCard)
    {
    case LOOT_TYPE.LT_LEVELCARD1:
      GameLayerInterface.SetLabelText(coinDescLabel, Localization.Localize("UI_PVE_RESULT_LVCARD1"));
      Interface.ChangeSprite(coinSprite, "ShopAtlas", "shengjika1");
      break;
    case LOOT_TYPE.LT_LEVELCARD2:
      GameLayerInterface.SetLabelText(coinDescLabel, Localization.Localize("UI_PVE_RESULT_LVCARD2"));
      Interface.ChangeSprite(coinSprite, "ShopAtlas", "shengjika2");
      break;
    case LOOT_TYPE.LT_LEVELCARD3:
      GameLayerInterface.SetLabelText(coinDescLabel, Localization.Localize("UI_PVE_RESULT_LVCARD3"));
      Interface.ChangeSprite(coinSprite, "ShopAtlas", "shengjika3");
      break;
    }

    GameLayerInterface.SetLabelText(coinLabel, string.Format(Localization.Localize("UI_PVE_RESULT_LVCARDCOUNT"), count));
  }

  void SetItem(uint item)
  {
    NGUITools.SetActiveSelf(itemItem, true);
    EquipData data = Game.Extension.TSingleton<DataManager>._Get.GetEquipData(item);
    Interface.ChangeSprite(itemSprite, data.atlasName, data.spriteName);
    // The quality value sets how many grade images are enabled.
    itemGrade.SetEnabledCount(data.quality);
    GameLayerInterface.SetLabelText(itemLabel, data.name);
  }

  /// <summary>
  /// Here the count comes from param1 and the fragment id from param2.
  /// </summary>
  void SetFragment(uint count, uint id)
  {
    NGUITools.SetActiveSelf(coinItem, true);

    // Bits above the low fifteen select the fragment type; for example an id of 32769 shifts to 1.
    Game.Context.Item.FRAGMENT_TYPE fragmentType = (Game.Context.Item.FRAGMENT_TYPE)(id >> 15);
    switch (fragmentType)
    {
    case Game.Context.Item.FRAGMENT_TYPE.EQUIPMENT:
      EquipData equipData = Game.Extension.TSingleton<DataManager>._Get.GetEquipData(id);
      Interface.ChangeSprite(coinSprite, equipData.atlasName, equipData.spriteName);
      GameLayerInterface.SetLabelText(coinDescLabel, string.Format(Localization.Localize("UI_PVE_RESULT_EQUIPFRAG"), equipData.name));
      GameLayerInterface.SetLabelText(coinLabel, string.Format(Localization.Localize("UI_PVE_RESULT_EQUIPFRAGCOUNT"), count));
      break;
    // Unsupported types only log; the coin group stays active with its previous sprite and labels.
    default:
      Debug.LogError("#Unsupported fragment!");
      break;
    }
  }

  void SetCharacter(uint character)
  {
    NGUITools.SetActiveSelf(characterItem, true);
    ActorData data = Game.Extension.TSingleton<DataManager>._Get.GetActorData(character);
    Interface.ChangeSprite(characterSprite, data.RoleUIAtlas, data.RoleUISprite);
    // RoleQuality drives both the quality frame sprite and the number of enabled grade images.
    GameLayerInterface.SetHeroQualitySprite(qualitySprite, data.RoleQuality);
    GameLayerInterface.SetLabelText(characterLabel, data.RoleName);
    characterGrade.SetEnabledCount(data.RoleQuality);
  }

  IEnumerator ShowRoutine()
  {
    // The 0.5 s wait matches the move and alpha tween length, so the player panel updates as the
    // slide ends.
    yield return new WaitForSeconds(0.5f);
    playerInfo.SetRewardData(thisData, _CachedTransform.localPosition.x);
  }
}
