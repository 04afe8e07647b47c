// Small replacement for the vehicle asset's keyboard car control (not the asset itself): the touch
// controls drive the car instead; only enabled is used.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
	public class CarUserControl : MonoBehaviour { }
}
