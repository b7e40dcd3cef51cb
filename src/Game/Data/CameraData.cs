using UnityEngine;

namespace Game.Data
{
	public struct CameraData
	{
		public string ID;//ID

		public string AreaName;

		public GameCamera.MapLookDir lookdir;//角色所在象限
		
		public float distance;//相机距离
		
		public float angel;//相机角度
		
		/// <summary>
		/// A zeroed record has a zero-size movement box at the origin and zero FOV.
		/// </summary>
		public float x_min;//可移动范围最小X
		
		public float x_max;//可移动范围最大X
		
		public float z_min;//可移动范围最小Z
		
		public float z_max;//可移动范围最大Z

		public float followFOV;//Fov

		public CameraManager.CAMERA_MODE CAMERA_MODE;//模式

	}
}
