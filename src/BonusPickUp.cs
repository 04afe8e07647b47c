/*
 * Spins each physics step; a Player-tagged collider entering it destroys the pickup and calls
 * GetRandomBonus on that car.
 */
using UnityEngine;

public class BonusPickUp : MonoBehaviour 
{
	void OnTriggerEnter (Collider col) 
	{
		if(col.gameObject.tag == "Player" )
		{
			Destroy(gameObject);
			col.transform.GetComponentInParent<CarManager>().GetRandomBonus();
		}
	}
		
	void FixedUpdate()
	{
		transform.Rotate(transform.up, Time.deltaTime * 50.0f);
	}
}
