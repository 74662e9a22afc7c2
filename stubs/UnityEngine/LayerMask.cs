// Stand-in for the Unity engine: LayerMask and the table of layer names.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Wraps a 32-bit layer bitmask with a 32-slot name table; SetLayerName, absent in Unity, fills
	/// slots that Unity reads from project settings.
	/// </summary>
	public struct LayerMask
	{
		int m_Mask;

		static readonly string[] s_Names = CreateNames();

		static string[] CreateNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer > 31) throw new ArgumentOutOfRangeException("layer");
			s_Names[layer] = string.IsNullOrEmpty(name) ? null : name;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null) throw new ArgumentNullException("layerNames");
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
