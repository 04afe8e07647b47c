// Small working replacement, written from its callers, for the input asset's virtual axes (not the asset itself).
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new();
		/// <summary>0 while untouched.</summary>
		public static float GetAxis(string name) => axes.GetValueOrDefault(name);
		/// <summary>The host's input sets a virtual axis.</summary>
		public static void SetAxisValue(string name, float value) => axes[name] = value;
	}
}
