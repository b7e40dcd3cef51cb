/*
 * Shows one formation bonus as a description, result labels and a row of hero slots for the actor
 * the bonus names. SetFormationBonus chooses a star-level or profession layout from the bonus
 * type. Both layouts use condition2 as the number of slots to show and condition3 as the actor to
 * draw. In the star layout condition1 is a star grade; in the profession layout it is a
 * PROFESSIONAL value shown as an icon.
 */
using UnityEngine;
using Game.Data;
using Game.Extension;

public class TeamGridItem : MonoExtension
{
	public UISprite[] heroSprite;
	public UISprite[] heroQualitySprite;
	public UISprite[] professionalSprite;
	public GameObject[] slots;
	public ImageGrouper[] gradesGrouper;
	public UILabel[] nameLabel;
	public UILabel descLabel;
    public UILabel[] resultLabels;

	public void SetFormationBonus(ref FormationBonusData bonusData)
	{
		// A bonus type with no case leaves the item as it was.
		switch(bonusData.bonusType)
		{
		case FORMATION_BONUS_TYPE.STAR_LEVEL:
			SetStarLevelBonus(ref bonusData);
			break;
		case FORMATION_BONUS_TYPE.PROFESSIONAL:
			SetProfessionalBonus(ref bonusData);
			break;
		}
	}
	
	void SetStarLevelBonus(ref FormationBonusData bonusData)
	{
		// set actor info
		ActorData actorData = TSingleton<DataManager>._Get.GetActorData(bonusData.condition3);
        // Maps each result position to its text key: position 0 is attack, position 1 is HP.
        string[] resultStr =
        {
            "UI_EMBATTLE_BONUS_ATT",
            "UI_EMBATTLE_BONUS_HP",
        };
        int resultIndex = 0;
        for (int i = 0; i < bonusData.results.Count; i++)
        {
            // A result of zero or less blanks its label; for example, results {30, 0} show the
            // attack text with 30 and leave the second label empty.
            if (bonusData.results[i] > 0)
            {
                GameLayerInterface.SetLabelText(resultLabels[resultIndex], string.Format(Localization.Localize(resultStr[i]), bonusData.results[i]));
            }
            else
            {
                GameLayerInterface.SetLabelText(resultLabels[resultIndex], string.Empty);
            }

            resultIndex++;
        }

        GameLayerInterface.SetLabelText(descLabel, string.Format(Localization.Localize("UI_EMBATTLE_FORMATION_STAR"), bonusData.condition1, bonusData.condition2));

		// Every slot and profession icon is hidden first, so only slots below condition2 reappear;
		// for example, condition2 of 3 shows slots 0 to 2.
		for(int i = 0; i < slots.Length; ++ i)
		{
			NGUITools.SetActiveSelf(slots[i], false);
			NGUITools.SetActiveSelf(professionalSprite[i].cachedGameObject, false);
			
			if(i < bonusData.condition2)
			{
				NGUITools.SetActiveSelf(slots[i], true);
				NGUITools.SetActiveSelf(gradesGrouper[i]._CachedGameObject, true);
				gradesGrouper[i]._SortByDepth = true;
				// condition1 sets the number of lit grade images in this slot.
				gradesGrouper[i].SetEnabledCount((int)bonusData.condition1);
				
				Interface.ChangeSprite(heroSprite[i], actorData.RoleUIAtlas, actorData.RoleUISprite);
				// The quality frame uses condition1 as well, not the actor's own RoleQuality.
				GameLayerInterface.SetHeroQualitySprite(heroQualitySprite[i], (int)bonusData.condition1);
				GameLayerInterface.SetLabelText(nameLabel[i], actorData.RoleName);
			}
		}
	}
	
	/// <summary>
	/// Reads condition1 as a PROFESSIONAL, which selects the profession text key and the two result
	/// keys for this bonus.
	/// </summary>
	void SetProfessionalBonus(ref FormationBonusData bonusData)
	{
		// set actor info
		ActorData actorData = TSingleton<DataManager>._Get.GetActorData(bonusData.condition3);

		// set message
		string professional_text = string.Empty;
		PROFESSIONAL professional = (PROFESSIONAL)bonusData.condition1;
        string[] resultStr = null;

		switch(professional)
		{
		case PROFESSIONAL.ATTACK:
			professional_text = "UI_ATTTYPE_ATTACK";
            resultStr = new string[]
            {
                "UI_EMBATTLE_BONUS_ATT",
                "UI_EMBATTLE_BONUS_CRITICAL",
            };
			break;
		case PROFESSIONAL.COMPLEX:
			professional_text = "UI_ATTTYPE_COMPLEX";
            resultStr = new string[]
            {
                "UI_EMBATTLE_BONUS_ATT",
                "UI_EMBATTLE_BONUS_DEF",
            };
			break;
		case PROFESSIONAL.DEFENCE:
			professional_text = "UI_ATTTYPE_DEFENCE";
            resultStr = new string[]
            {
                "UI_EMBATTLE_BONUS_DEF",
                "UI_EMBATTLE_BONUS_CRITICAL",
            };
			break;
		case PROFESSIONAL.TREATMENT:
			professional_text = "UI_ATTTYPE_TREATMENT";
            resultStr = new string[]
            {
                "UI_EMBATTLE_BONUS_HP",
                "UI_EMBATTLE_BONUS_CRITICAL",
            };
			break;
		}

        // The profession name is localized first and then inserted into the
        // UI_EMBATTLE_FORMATION_PRO template along with the slot count.
        GameLayerInterface.SetLabelText(descLabel, string.Format(Localization.Localize("UI_EMBATTLE_FORMATION_PRO"), Localization.Localize(professional_text), bonusData.condition2));

        int resultIndex = 0;
        for (int i = 0; i < bonusData.results.Count; i++)
        {
            if (bonusData.results[i] > 0)
            {
                GameLayerInterface.SetLabelText(resultLabels[resultIndex], string.Format(Localization.Localize(resultStr[i]), bonusData.results[i]));
            }
            else
            {
                GameLayerInterface.SetLabelText(resultLabels[resultIndex], string.Empty);
            }

            resultIndex++;
        }

		// set slot
		for(int i = 0; i < slots.Length; ++ i)
		{
			// Grade groups are hidden in every slot, so this layout shows profession icons where
			// the star layout shows grades.
			NGUITools.SetActiveSelf(slots[i], false);
			NGUITools.SetActiveSelf(gradesGrouper[i]._CachedGameObject, false);
			
			if(i < bonusData.condition2)
			{
				NGUITools.SetActiveSelf(slots[i], true);
				NGUITools.SetActiveSelf(professionalSprite[i].cachedGameObject, true);
				GameLayerInterface.SetActorProfessionalSprite(professionalSprite[i], professional, false);
				Interface.ChangeSprite(heroSprite[i], actorData.RoleUIAtlas, actorData.RoleUISprite);
				// Unlike the star layout, the quality frame here uses the actor's own RoleQuality.
				GameLayerInterface.SetHeroQualitySprite(heroQualitySprite[i], actorData.RoleQuality);
				GameLayerInterface.SetLabelText(nameLabel[i], actorData.RoleName);
			}
		}
	}
}
