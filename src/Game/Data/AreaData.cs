/*
 * Holds the names one area uses for music, camera, monster group, and start and end points.
 */
using UnityEngine;

namespace Game.Data
{
	public struct AreaData
	{
		public string	bgmData;
		public string	cameraData;
		public string	monsterGroupId;
		public string	startPointName;
		public string	endPointName;
	}
}
