/*
 * Drives the car from on-screen controls once Initiate has found the steering wheel and the Accel
 * and Break buttons; until then FixedUpdate does nothing.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Vehicles.Car;

using UnityEngine.UI;

[RequireComponent(typeof(CarController))]
public class UIUserControl : MonoBehaviour
{
	private CarController m_Car;
	public SteeringWheel wheel;
	private LongPress Accel;
	private LongPress Break;
	private bool init = false;
	public void Initiate(){
		m_Car = GetComponent<CarController>();
		wheel = FindObjectOfType<SteeringWheel>();
		Accel = GameObject.Find("Accel").GetComponent<LongPress>();
		Break = GameObject.Find("Break").GetComponent<LongPress>();
		init = true;
	}
	private void FixedUpdate(){
		if(init){
			float h = wheel.GetClampedValue();
			float v = 0;
			
			// Accel wins when both are held; the same v feeds both the accel and footbrake
			// arguments of Move.
			if(Accel.pressing){
				v = 1;
			}else if(Break.pressing){
				v = -1;
			}else{
				v = 0;
			}
			float handbrake = CrossPlatformInputManager.GetAxis("Jump");
			Debug.Log("v " + v);
			m_Car.Move(h, v, v, handbrake);
		}
	}
}
