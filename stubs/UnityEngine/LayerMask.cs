// Stand-in for UnityEngine.LayerMask (Unity engine): layer bit mask and the project's fixed layer name table.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then every layer name the game asks for, from slot 8 up.
		static readonly string[] names = BuildNames();

		int m_Mask;

		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			string[] project =
			{
				"Ground", "GroundForStands", "HarmlessObstacle", "BikeWheels", "BikeBody", "Pridevel", "PridevelTorso",
				"CollideWithGroundOnlyForeground", "CollideWithGroundOnlyBackground", "Pickup", "Cape", "hidden", "maskPopUp",
			};
			for (int i = 0; i < project.Length; i++)
				n[8 + i] = project[i];
			return n;
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
