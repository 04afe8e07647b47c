/*
 * Clones itself onto the firing car as a child so it follows the car, and removes the clone after
 * ten seconds.
 */
using UnityEngine;

public class Shield : Weapon {
	private float timer;
	void Start(){
		timer = 1f;
	}
	public override void OnShoot(CarManager car){
		start = car.transform;
		GameObject instance = Instantiate(this.gameObject, start.position, Quaternion.identity) as GameObject;
		instance.transform.parent = car.transform;
		Destroy(instance, 10f);
	}
	void Update(){
		if(timer > 0){
			timer -= Time.deltaTime;
			if(timer < 0){
				timer = 0f;
			}
		}
	}
}
