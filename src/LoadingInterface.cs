/*
 * Shows a random numbered tutorial background each time the loading page opens, with the
 * description label hidden.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;

public class LoadingInterface : InterfacePage
{
	public UILabel description;
	public UITexture backTexture;
	
	public override void OnShowInterface()
	{
		description.enabled = false;
		string path = "GUI/Texture/TutorialLoading/";
		// Integer Random.Range excludes 16, so index runs 1 to 15; 7 loads "07".
		int index = Random.Range(1, 16);
		if (index < 10)
		{
			path +=  "0" + index.ToString();
		}
		else
		{
			path += index.ToString();
		}

		backTexture.mainTexture = UnityUtils.Load<Texture>(path, false);
	}
}
