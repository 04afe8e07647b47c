// Small working replacement, written from its callers, for the touch steering wheel (not the original).
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
	public float maximumSteeringAngle = 200;
	/// <summary>The wheel's angle in degrees; the host's input turns it.</summary>
	public float wheelAngle;

	public float GetClampedValue() => Mathf.Clamp(wheelAngle / maximumSteeringAngle, -1, 1);
}
