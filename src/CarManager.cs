/*
 * Tracks one car's race progress and its timed states. Each physics step stores the squared
 * distance to the next checkpoint in the RaceManager's cp array. Trigger entries move nextCp
 * around that array and count laps whenever checkpoint 0 is crossed. Update counts down a speed
 * timer and a death timer; Die hides the car for three seconds, then Respawn places it at the
 * checkpoint before nextCp. GetRandomBonus picks a weapon only for a car with UIUserControl and
 * shows its icon on the Weap button, and Shoot fires that weapon and hides the button. The
 * callbacks rely on raceManager and controller, which Start assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public class CarManager : MonoBehaviour 
{
	[HideInInspector]
	public int nextCp;
	[HideInInspector]
	public RaceManager raceManager;
	public int lap;
	public int laps;
	public float dist;

	Transform thisTransform;
	float defSpeed;
	float timerSpeed;
	CarController controller;
	Weapon currentWeapon;
	float deadTimer;

	// Use this for initialization
	void Start () 
	{
		thisTransform = transform;
		raceManager = FindObjectOfType<RaceManager>();
		controller = GetComponent<CarController>();
		defSpeed = controller.MaxSpeed;
	}

	void FixedUpdate()
	{
		Vector3 distanceToTarget = thisTransform.position - raceManager.cp[nextCp].transform.position;
		// Squared magnitude, so a car 3 units from the checkpoint stores 9, not 3.
		dist = distanceToTarget.sqrMagnitude;
	}

	void Update()
	{
		if(timerSpeed > 0.0f)
		{
			timerSpeed -= Time.deltaTime;
			if (timerSpeed < 0.0f)
			{
				controller.SetSpeed (defSpeed);
			}	
		}

		if (deadTimer > 0) {
			
			deadTimer -= Time.deltaTime;
			if (deadTimer < 0.0f) {
				Respawn ();
			}
		}
	}

	public void GetRandomBonus()
	{
		if (GetComponent<UIUserControl> ()) {
			currentWeapon = raceManager.weapons [Random.Range (0, raceManager.weapons.Length)];
			raceManager.Weap.interactable = true;
			raceManager.Weap.image.enabled = true;
			raceManager.Weap.image.overrideSprite = currentWeapon.icon;
		}
	}

	public void Die()
	{
		GetComponent<CarAudio>().enabled = false;
		GetComponent<Rigidbody>().isKinematic = true;
		transform.FindChild("Body").gameObject.SetActive(false);
		transform.FindChild ("WheelsHubs").gameObject.SetActive (false);
		deadTimer = 3.0f;
	}

	public void Respawn ()
	{
		// Wraps backward: with nextCp 0 and five checkpoints, the car reappears at checkpoint 4,
		// facing the way that checkpoint faces.
		int prevCp = nextCp > 0 ? nextCp - 1 : raceManager.cp.Length - 1;
		transform.position = raceManager.cp [prevCp].transform.position;
		transform.rotation = raceManager.cp [prevCp].transform.rotation;
		GetComponent<CarAudio> ().enabled = true;
		GetComponent<Rigidbody> ().isKinematic = false;
		transform.FindChild ("Body").gameObject.SetActive (true);
		transform.FindChild ("WheelsHubs").gameObject.SetActive (true);
	}


	public void Shoot()
	{
		currentWeapon.OnShoot(this);
		raceManager.Weap.image.enabled = false;
		raceManager.Weap.interactable = false;
	}

	void OnTriggerEnter (Collider col) 
	{
		if (col.gameObject == raceManager.cp[nextCp])
		{
			if(nextCp == 0)
			{
				if(lap < laps)
				{
					lap++;
					if(GetComponent<UIUserControl>())
					{
						raceManager.SetLap(lap);
					}
				}
				// Crossing checkpoint 0 again on the last lap finishes the race: driving and input
				// are switched off and the car coasts to a stop.
				else if(lap == laps)
				{
					GetComponent<CarController>().enabled = false;
					GetComponent<CarUserControl>().enabled = false;
				}
			}
			// nextCp cycles through 0 to cp.Length - 1, so the checkpoint after the last one is 0
			// again.
			if (nextCp < raceManager.cp.Length - 1)
			{
				nextCp++;
			}
			else
			{
				nextCp = 0;
			}
		}
		// Stats refresh on every trigger, including ones that are not the expected checkpoint,
		// once this car's lap and checkpoint count it.
		raceManager.UpdateStat();
	}
}
