/*
 * Tests of weapon pickups and of the three weapons: driving through a box arms the Weapon button
 * with one of the race's weapon icons, a fireball kills only past a short range, TNT only once
 * time has passed, and a shield rides with the car and stops a fireball. Armed cuts
 * RaceManager.weapons down to one entry before the car drives 0.5 s into the box ahead, and it
 * returns the full array so that other weapons can still be used directly. Opponent stops
 * Opponent1 by turning off its AI and controller and clearing its velocity, then places it ahead
 * of the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

public class WeaponTests
{
	static RaceManager Race => Object.FindObjectOfType<RaceManager>();
	static Button WeaponButton => Find<Button>("Weapon");
	/// <summary>
	/// A car counts as alive while its Body child is active; a killed car hides Body until it
	/// respawns.
	/// </summary>
	static bool Alive(Component car) => car.transform.FindChild("Body").gameObject.activeSelf;

	/// <summary>A started race whose only weapon is the one at index, picked up from the box ahead.</summary>
	static Weapon[] Armed(int index)
	{
		Started();
		var weapons = Race.weapons;
		Race.weapons = new[] { weapons[index] };
		Run("press Accel", "wait 0.5", "release Accel");
		return weapons;
	}

	/// <summary>Stops Opponent1 and stands it at a distance ahead of the player's car, turned by an angle.</summary>
	static Transform Opponent(float distance, float turn)
	{
		var (car, opponent) = (Player.transform, GameObject.Find("Opponent1"));
		opponent.GetComponent<Car_AI>().enabled = opponent.GetComponent<CarController>().enabled = false;
		opponent.GetComponent<Rigidbody>().velocity = Vector3.zero;
		opponent.transform.position = car.position + car.forward * distance;
		opponent.transform.rotation = car.rotation * Quaternion.AngleAxis(turn, Vector3.up);
		return opponent.transform;
	}

	[Fact]
	public void DrivingThroughABoxTakesItAndArmsTheWeaponButtonWithARandomWeapon()
	{
		Started();
		// A click before any pickup must create no Weapon and leave the button disabled.
		Run("click Weapon");
		Assert.Empty(Object.FindObjectsOfType<Weapon>());
		Assert.False(WeaponButton.interactable);
		Run("press Accel", "wait 0.5");
		Assert.Null(GameObject.Find("Bonus-3"));
		Assert.True(WeaponButton.interactable && WeaponButton.image.enabled);
		Assert.Contains(WeaponButton.image.overrideSprite, Race.weapons.Select(w => w.icon));
		Assert.Contains($"Weapon [{WeaponButton.image.overrideSprite.name}]", Run("show"));
	}

	[Fact]
	public void AFireballKillsACarOnlyOnceArmedAndExplodesOnAnythingElse()
	{
		// At 10 units the fireball only explodes; at 60 it has had time to arm and it kills.
		foreach (var (distance, dies) in new[] { (10f, false), (60f, true) })
		{
			Armed(0);
			var (car, target) = (Player.transform, Opponent(distance, 0));
			Run("click Weapon");
			var fireball = Object.FindObjectOfType<Fireball>();
			// The fireball starts 4 to 5 units in front of the car.
			Assert.InRange(car.InverseTransformPoint(fireball.transform.position).z, 4, 5);
			Assert.False(WeaponButton.interactable || WeaponButton.image.enabled);
			Run("wait 2");
			Assert.False(fireball);
			Assert.True(GameObject.Find("Explosion(Clone)"));
			Assert.Equal(dies, !Alive(target));
			Run("wait 5");
			Assert.Null(GameObject.Find("Explosion(Clone)"));
			Assert.True(Alive(target), "respawned");
			if (dies)
				Near(Race.cp[7].transform.position, target.position);
		}
	}

	[Fact]
	public void TntLeftBehindKillsACarThatRunsIntoItOnce5sHavePassed()
	{
		foreach (var (delay, dies) in new[] { (0f, false), (5.5f, true) })
		{
			Armed(1);
			var car = Player.transform;
			// The TNT is expected 2 above and 2 behind the car.
			var behind = car.TransformPoint(Vector3.up * 2 + Vector3.back * 2);
			Run("click Weapon");
			var tnt = Object.FindObjectOfType<TNT>().transform;
			Near(behind, tnt.position, 0.5f);
			// With no delay the car backs over the mine before it is armed; after 5.5 s the same
			// reverse kills it and uses up the mine.
			Run($"wait {delay}", "press Break", "wait 4");
			Assert.Equal(dies, !Alive(car));
			Assert.Equal(dies, !tnt);
			if (!dies)
				Assert.True(car.InverseTransformPoint(tnt.position).z > 0, "it reversed through the mine");
		}
	}

	[Fact]
	public void AShieldMovesWithTheCarFor10sAndStopsAnArmedFireball()
	{
		// Armed returns the full array, so index 0 is the fireball, fired here from an opponent 60
		// ahead that has been turned 180 degrees to face the player.
		var fireball = Armed(2)[0];
		var car = Player.transform;
		Run("click Weapon", "press Accel", "wait 1", "release Accel");
		var shield = Object.FindObjectOfType<Shield>().transform;
		Assert.Equal(car, shield.parent);
		Near(car.position, shield.position);
		fireball.OnShoot(Opponent(60, 180).GetComponent<CarManager>());
		var flying = Object.FindObjectOfType<Fireball>();
		for (int frame = 0; frame < 300 && flying; frame++)
			Frame();
		// The explosion is 2.5 to 4 units from the car's centre, on the shield rather than on the
		// car.
		Assert.InRange((GameObject.Find("Explosion(Clone)").transform.position - car.position).magnitude, 2.5f, 4);
		Run("wait 1");
		Assert.True(Alive(car));
		// With these further waits, the shield's 10 s run out and it is destroyed.
		Run("wait 7");
		Assert.False(shield);
	}
}
