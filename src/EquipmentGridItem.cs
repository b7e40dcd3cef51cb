/*
 * Fills one grid cell for an item that is either a whole piece of equipment or an equipment
 * fragment. SetEquipmentItem looks up the item's EquipData once and passes it to the common step
 * for sprite, name and quality. It then passes it to the step for whichever type the item is, and
 * finally shows the matching sub-object.
 */
using UnityEngine;
using Game.Data;
using Game.Extension;
using Game.Context;
using Game.Context.Item;

public class EquipmentGridItem : MonoExtension 
{
	public UILabel starLevelLabel;
	public UILabel equipmentNameLabel;
	public UILabel descLabel;
	public UILabel attLabel;
	
	public UISprite equipmentSprite;
	
	public GameObject equipmentObject;
	public GameObject fragmentObject;
	
	public void SetEquipmentItem(ItemDataBase equipmentItem)
	{
		// A null item leaves the cell unchanged.
		if(equipmentItem == null)
		{
			return;
		}
		EquipData equipData = DataManager._Get.GetEquipData(equipmentItem._ID);
		SetEquipmentCommon(equipmentItem, ref equipData);
		
		EquipmentDataBase equipment = equipmentItem as EquipmentDataBase;
		if(equipment != null)
		{
			SetEquipment(equipment, ref equipData);
		}
		
		FragmentDataBase equipFragment = equipmentItem as FragmentDataBase;
		if(equipFragment != null)
		{
			SetEquipmentFragment(equipFragment, ref equipData);
		}
		
		// An item of neither type hides both sub-objects.
		NGUITools.SetActiveSelf(equipmentObject, null != equipment);
		NGUITools.SetActiveSelf(fragmentObject, null != equipFragment);
	}
	
	private void SetEquipmentCommon( ItemDataBase equipmentItem, ref EquipData equipData)
	{
		Interface.ChangeSprite( equipmentSprite, equipData.atlasName, equipData.spriteName);
		GameLayerInterface.SetLabelText(equipmentNameLabel, string.Format("{0}", equipData.name));
		GameLayerInterface.SetLabelText(starLevelLabel, string.Format("x{0}", equipData.quality));
	}
	
	private void SetEquipment(EquipmentDataBase equipmentData, ref EquipData equipData)
	{
		EquipStatusData statusType1 = DataManager._Get.GetEquipStatusData((uint)equipData.statusType1);
		EquipStatusData statusType2 = DataManager._Get.GetEquipStatusData((uint)equipData.statusType2);			
		
		string strAtt = string.Empty;
		// Each status desc is a format string filled with the matching property. The second part
		// is added only if its desc is non-empty, e.g. properties 12 and 5 give both texts joined
		// by a slash, while 12 and 0 give only the first.
		if(equipmentData._Properties[0] > 0)
		{
			strAtt += string.Format(statusType1.desc, equipmentData._Properties[0] );
		}
		if(!string.IsNullOrEmpty(statusType2.desc) && equipmentData._Properties[1] > 0)
		{
			strAtt = strAtt + "/" + string.Format(statusType2.desc, equipmentData._Properties[1]);
		}
		GameLayerInterface.SetLabelText(attLabel, string.Format("{0}", strAtt));

		GameLayerInterface.SetEquipmentTips((CharacterData)null, (HeroDataBase)null, equipmentSprite.GetComponent<TipsSource>(), equipmentData);
	}
	
	private void SetEquipmentFragment(FragmentDataBase equipFragment, ref EquipData equipData)
	{
		// Shows the pieces held against the pieces needed, e.g. 3/10.
		GameLayerInterface.SetLabelText(attLabel, string.Format("{0}/{1}", equipFragment._Count, equipFragment._NeedCount));
		GameLayerInterface.SetEquipmentTips( equipmentSprite.GetComponent<TipsSource>(), ref equipData);
	}
}
