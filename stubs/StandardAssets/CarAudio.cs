// Small replacement for the vehicle asset's car audio (not the asset itself): there is no sound; only enabled is used.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
	public class CarAudio : MonoBehaviour { }
}
