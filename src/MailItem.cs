/*
 * Holds only public fields and no methods, so it carries values that other code fills in and
 * reads.
 */
using UnityEngine;
using Game.Extension;
using Game.Extension.Utils;

public class MailItem :Base
{
	 public uint ID;
	
	 public uint remainingTime;
	
	 public uint param1;
	
	 public uint param2;
	
	 public uint param3;
	
	 public MAIL_CATEGORY category;
	
	 public MAIL_ITEM_TYPE itemType;
	
	 public string fromAccount;	
}
