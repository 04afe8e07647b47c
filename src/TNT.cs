/*
 * A dropped mine placed two units above and behind the car; once armed after five seconds, it
 * destroys any Player-tagged car hitting it.
 */
using UnityEngine;

public class TNT : Weapon {
	private float timer;
	public GameObject explode;
	void Start(){
		timer = 5f;
	}
	void OnCollisionEnter(Collision col){
		if(col.gameObject.tag == "Player" && timer == 0){
			Destroy(this.gameObject);
			Destroy(Instantiate(explode, this.transform.position, explode.transform.rotation) as GameObject, 5f);
			col.gameObject.GetComponent<CarManager>().Die();
		}
	}
	public override void OnShoot(CarManager car){
		start = car.transform;
		Vector3 pos = start.TransformPoint(Vector3.up*2f + Vector3.back*2f);
		Instantiate(this.gameObject, pos, Quaternion.identity);
	}
	void Update(){
		if(timer > 0){
			timer -= Time.deltaTime;
			// Clamping to exactly 0 lets the timer == 0 check in OnCollisionEnter pass.
			if(timer < 0){
				timer = 0f;
			}
		}
	}
}
