/*
 * Base for weapons whose subclasses override OnShoot for the firing car.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

	[HideInInspector]
	public string weaponName;
	public Sprite icon;
	[HideInInspector]
	public Transform start;
	public virtual void OnShoot(CarManager car){
	}
}
