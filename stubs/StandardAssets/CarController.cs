// Small working replacement, written from its callers, for the vehicle asset's car controller (not the asset itself).
using System;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
	/// <summary>
	/// Drives the car's Rigidbody along its forward axis from the last inputs given to Move, each FixedUpdate
	/// while enabled; disabled, it drives nothing and the Rigidbody's drag lets the car coast to rest.
	/// </summary>
	public class CarController : MonoBehaviour
	{
		public float MaxSpeed = 20;
		public float acceleration = 15;
		public float brakeDeceleration = 20;
		public float reverseAcceleration = 5;
		public float handbrakeDeceleration = 30;
		public float maxSteerAngle = 30;
		public float wheelBase = 2.5f;
		float steering, accel, footbrake, handbrake;

		public void SetSpeed(float speed) => MaxSpeed = speed;

		/// <summary>Steering -1..1 (right is positive), accel 0..1, footbrake -1..0 (brakes, then reverses), handbrake 0..1.</summary>
		public void Move(float steering, float accel, float footbrake, float handbrake)
		{
			this.steering = Mathf.Clamp(steering, -1, 1);
			this.accel = Mathf.Clamp(accel, 0, 1);
			this.footbrake = -Mathf.Clamp(footbrake, -1, 0);
			this.handbrake = Mathf.Clamp(handbrake, 0, 1);
		}

		void FixedUpdate()
		{
			var body = GetComponent<Rigidbody>();
			float dt = Time.deltaTime, speed = Vector3.Dot(body.velocity, transform.forward) + accel * acceleration * dt;
			if (footbrake > 0)
				speed = speed > 0 ? Math.Max(0, speed - footbrake * brakeDeceleration * dt) : speed - footbrake * reverseAcceleration * dt;
			speed -= Math.Sign(speed) * Math.Min(Math.Abs(speed), handbrake * handbrakeDeceleration * dt);
			speed = Mathf.Clamp(speed, -MaxSpeed, MaxSpeed);
			// A turn radius of wheelBase over the tangent of the wheels' angle: no turning at rest.
			var turn = speed * dt * MathF.Tan(steering * maxSteerAngle * MathF.PI / 180) / wheelBase;
			transform.Rotate(Vector3.up, turn * 180 / MathF.PI);
			body.velocity = transform.forward * speed;
		}
	}
}
