/*
 * One entry of a group: MID, Group, X-Z position, Type and FaceAroundY.
 */
using System;
using UnityEngine;

namespace Game.Data
{
	public struct GroupData
	{
		public UInt32 MID;

		public Int32 Group;

		public Single X;

		public Single Z;

		public Int32 Type;

		public Single FaceAroundY;
	}
}
