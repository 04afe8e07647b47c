/*
 * A weapon that is also its own projectile: OnShoot clones this object 1 unit above and 4 ahead of
 * the firing car and pushes the clone forward with force 3500. Any collision destroys the clone
 * and leaves an explosion effect for five seconds. Die is called on a Player-tagged car it hits
 * only after the one-second timer has clamped to exactly zero.
 */
using UnityEngine;

public class Fireball : Weapon 
{
	float timer;
	public GameObject explode;

	void Start()
	{
		timer = 1.0f;
	}

	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Player" && timer == 0.0f) {
			Destroy (gameObject);
			GameObject instance = Instantiate (explode, transform.position, explode.transform.rotation) as GameObject;
			Destroy (instance, 5.0f);
			col.gameObject.GetComponent<CarManager>().Die();
		} else {
			Destroy(gameObject);
			GameObject instance = Instantiate (explode, transform.position, explode.transform.rotation) as GameObject;
			Destroy (instance, 5.0f);
		}
	}

	public override void OnShoot(CarManager car)
	{
		start = car.transform;
		Vector3 shootPos = start.TransformPoint(Vector3.up * 1.0f + Vector3.forward * 4.0f );
		GameObject instance = Instantiate (gameObject, shootPos, Quaternion.identity) as GameObject;
		instance.GetComponent<Rigidbody>().AddForce(car.transform.forward * 3500.0f);
	}

	void Update()
	{
		if(timer > 0.0f)
		{
			timer -= Time.deltaTime;
			if(timer < 0.0f)
			{
				timer = 0.0f;
			}
		}
	}
}
