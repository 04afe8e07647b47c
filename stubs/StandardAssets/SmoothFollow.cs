// Small working replacement, written from its callers, for the utility asset's follow camera (not the asset itself).
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	/// <summary>Keeps its camera behind and above the target, looking at it.</summary>
	public class SmoothFollow : MonoBehaviour
	{
		public Transform target;
		public float distance = 10;
		public float height = 5;

		void LateUpdate()
		{
			if (!target)
				return;
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.LookAt(target.position);
		}
	}
}
