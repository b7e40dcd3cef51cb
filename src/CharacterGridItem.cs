/*
 * Fills one grid cell with a hero's or actor's name, level, enhance level, portrait, profession,
 * quality and grade stars, and reports clicks through two assignable callbacks. SetCharacter
 * stores the hero and passes its actor data to SetActor. SetActor decides whether the cell shows
 * content, shows an empty placeholder, or is hidden entirely, depending on showClickEmpty. The
 * team status badge appears only when showInTeam is set and the hero is in a team or in the battle
 * team.
 */
using UnityEngine;
using Game.Context.Item;
using Game.Data;
using Game.Extension.Utils;

/// <summary>
/// Grid item icon for hero, contain hero attributes
/// </summary>
public class CharacterGridItem : MonoExtension {
    
	public UILabel characterNameLabel;				//character name
	public UILabel characterLevelLabel;				//character level
	public UILabel characterEnhanceLevelLabel;			//character enhance
	public ImageGrouper		gradesGrouper;			//grades number
	
	public UISprite statusSprite;					//feedback the status of character 
	public UISprite typeSprite;						//the type sprite
	public UISprite characterSprite;				//character icon
	public UISprite qualitySprite;					//hero quality
	public GameObject selectedObject;				//that character been selected
	public GameObject contentObject;
	public GameObject clickEmptyObject;
	
	public bool showInTeam = false;					//is show in team
	public bool showClickEmpty = false;
	
	public System.Action<object>	_OnSelectGridItem;//when select a iterm,call the action
	public System.Action _OnClickEmpty;				//when click on empty icon
	
	public HeroDataBase characterData { get; private set; } //character data
	
	#region Mono Behavior Methods
	protected override void OnAwake()
	{
		base.OnAwake ();
		// The inspector flag sets the placeholder's initial visibility before any data arrives.
		NGUITools.SetActiveSelf(clickEmptyObject, showClickEmpty);
	}
	#endregion
	
	public void SetCharacter(HeroDataBase character)
	{
		// null hero
		if(null == character)
		{
			// An empty cell either shows the click-empty placeholder or hides the whole object;
			// characterData is not changed here, so it still holds any earlier hero.
			if(showClickEmpty)
			{
				NGUITools.SetActiveSelf(contentObject, false);
				NGUITools.SetActiveSelf(clickEmptyObject, true);
			}
			else
			{
				NGUITools.SetActiveSelf(_CachedGameObject, false);
			}
			
			return ;
		}
		
		characterData = character;
		
		SetActor(character._ActorData);
		
		GameLayerInterface.SetLevelLabelText(characterLevelLabel, character._Level);
		GameLayerInterface.SetEnhanceLevelLabelText(characterEnhanceLevelLabel, character._StrengthenLevel, false);
		
		// Hidden outright when team status is off; otherwise shown only for team members, with the
		// sprite chosen by battle-team membership.
		NGUITools.SetActive(statusSprite.cachedGameObject, showInTeam);
		if(showInTeam)
		{
			bool inTeam = character._Owner._MyTeams.InTeam(character._UniqueID);
			bool inBattleTeam = character._Owner._MyTeams.InBattleTeam(character._UniqueID);
			statusSprite.spriteName = (inBattleTeam) ? "canjiazhong1" : "canjiazhong2";
			
			NGUITools.SetActive(statusSprite.cachedGameObject, (inTeam || inBattleTeam));
		}
	}
	
	public void SetActor(ActorData actor)
	{
        // A RolePID of zero or below counts as empty and is handled like a null hero in
        // SetCharacter.
        if (actor.RolePID <= 0)
		{
			if(showClickEmpty)
			{
				NGUITools.SetActiveSelf(contentObject, false);
				NGUITools.SetActiveSelf(clickEmptyObject, true);
			}
			else
			{
				NGUITools.SetActiveSelf(_CachedGameObject, false);
			}
			
            return;
		}
		
		// Undoes any empty state a previous call set, so a reused cell becomes visible again.
		if(showClickEmpty)
		{
			NGUITools.SetActiveSelf(clickEmptyObject, false);
			NGUITools.SetActiveSelf(contentObject, true);
		}
		else
		{
			NGUITools.SetActiveSelf(_CachedGameObject, true);
		}
		
		// common info
		Interface.ChangeSprite(characterSprite, actor.RoleUIAtlas, actor.RoleUISprite);
		GameLayerInterface.SetActorProfessionalSprite(typeSprite, actor.Professinal, true);
		GameLayerInterface.SetLabelText(characterNameLabel, actor.RoleName);
		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actor.RoleQuality);
		
		gradesGrouper._SortByDepth = true;
		gradesGrouper.SetEnabledCount(actor.RoleQuality);
	}
    
	#region NGUI Callback
	void OnClickEmpty()
	{
		Game.Extension.Utils.GeneralUtils.Invoke(_OnClickEmpty);
	}

	void OnSelectItem()
    {
		// Passes the stored hero, which stays null until SetCharacter has been given one.
		if(null != _OnSelectGridItem)
			_OnSelectGridItem(characterData);
    }
	#endregion
}
