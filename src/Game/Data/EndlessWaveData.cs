/*
 * Configures one endless wave's scene, music, camera, start point and monster groups.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EndlessWaveData
	{
		public int		id;

		public int		type;

		public int		theme;

		public string	name;

		public string	bundleName;

		public string	nameIndex;

		public string	bgmData;

		public string	cameraDataId;

		public string	startPointName;
		
		public List<string> monsterGroupList;
	}
}
