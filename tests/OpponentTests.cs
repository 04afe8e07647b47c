/*
 * Tests for the two AI opponents, played through the Play helpers: they hold still through the
 * countdown, lap the 16 gates in order, stay near their top speed and show up in the standings;
 * the path shows just its next gate; they brake and steer away from a wall; and a stuck car
 * reverses and is then reset. An opponent carries one of two AI scripts, so the small helpers read
 * gate, steer and reverse from whichever one is present. Blocked turns the scene's Wall to face
 * the same way as the car and stands it across the car's path.
 */
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class OpponentTests
{
	static readonly string[] Opponents = { "Opponent1", "Opponent2" };
	static Car_AI Ai(string name) => GameObject.Find(name).GetComponent<Car_AI>();
	static Car_AI_1 Ai1(string name) => GameObject.Find(name).GetComponent<Car_AI_1>();
	/// <summary>
	/// When Car_AI gives null, the ?. and ?? fall back to the Car_AI_1 component of the same
	/// object.
	/// </summary>
	static int Gate(string name) => Ai(name)?.current_path ?? Ai1(name).current_path;
	static float Steer(string name) => Ai(name)?.steer ?? Ai1(name).steer;
	static bool Reversing(string name) => Ai(name)?.reverse ?? Ai1(name).reverse;

	/// <summary>A race with the wall across the way 8 ahead of an opponent, shifted to its right.</summary>
	static Transform Blocked(string name, float right)
	{
		Race();
		var (car, wall) = (GameObject.Find(name).transform, GameObject.Find("Wall").transform);
		wall.rotation = car.rotation;
		wall.position = car.position + car.forward * 8 + car.right * right;
		return car;
	}

	[Fact]
	public void OpponentsWaitOutTheCountdownThenLapTheTrackGateByGate()
	{
		Race();
		var cars = Opponents.Select(n => GameObject.Find(n).GetComponent<CarManager>()).ToArray();
		var starts = cars.Select(c => c.transform.position).ToArray();
		// Race has already waited 0.1 s, so at 4.9 s the 5 s countdown is not over and no car may
		// have moved.
		Run("wait 4.8");
		Assert.Equal(starts, cars.Select(c => c.transform.position));
		var gates = Opponents.Select(n => new List<int> { Gate(n) }).ToArray();
		var top = new float[2];
		// 2400 frames of 0.0167 s cover about 40 s of racing.
		for (int frame = 0; frame < 2400; frame++)
		{
			Frame();
			for (int i = 0; i < 2; i++)
			{
				// Only gate changes during unfinished laps are logged, so each list is the order
				// of distinct gates the car passed.
				if (cars[i].lap < cars[i].laps && gates[i].Last() != Gate(Opponents[i]))
					gates[i].Add(Gate(Opponents[i]));
				top[i] = System.Math.Max(top[i], cars[i].GetComponent<Rigidbody>().velocity.magnitude);
			}
		}
		Assert.All(top, speed => Assert.InRange(speed, 14, 16));
		foreach (var passed in gates)
		{
			// Every step goes to the following gate modulo 16, so 15 must be followed by 0; a 0
			// after the first entry proves the car wrapped around.
			Assert.All(passed.Zip(passed.Skip(1)), p => Assert.Equal((p.First + 1) % 16, p.Second));
			Assert.Contains(0, passed.Skip(1));
		}
		Assert.All(cars, c => Assert.Equal(2, c.lap));
		var stat = GameObject.Find("Stat").transform;
		// Order sorts the first two standings rows by name, so this passes whichever opponent
		// leads.
		Assert.Equal(Opponents, Enumerable.Range(0, 2).Select(i => stat.GetChild(i).GetComponentInChildren<Text>().text).Order());
	}

	[Fact]
	public void ThePathShowsOnlyItsNextGate()
	{
		Race();
		var path = Object.FindObjectOfType<Path>();
		Assert.Equal(16, path.vorota.Length);
		// Exactly one gate object is active: the one at path.next.
		Assert.Equal(new[] { path.next }, Enumerable.Range(0, 16).Where(i => path.vorota_[i].gameObject.activeSelf));
		Assert.True(path.vorota_[path.next].GetComponent<Vorota>().enabled);
	}

	[Fact]
	public void OpponentsBrakeAndSteerAwayFromAnObstacleAhead()
	{
		foreach (var name in Opponents)
		{
			var car = Blocked(name, 9.7f);
			// 0.1 s plus 5.6 s takes the race about 0.7 s past the countdown.
			Run("wait 5.6");
			Assert.True(Speed(car) < 0.5f, name + " brakes");
			// A negative steer turns left, since a positive wheel turns right.
			Assert.True(Steer(name) < -0.3f, name + " steers left, away from the obstacle on its right");
		}
	}

	[Fact]
	public void AStuckOpponentReversesThenIsPutOnItsNextGateFacingTheOneAfter()
	{
		foreach (var name in Opponents)
		{
			var car = Blocked(name, 0);
			Run("wait 5");
			var gates = Object.FindObjectOfType<Path>().vorota;
			var reversed = false;
			var reversing = new List<bool>();
			Vector3 before;
			int passed, frames = 0;
			// Each pass records the position and gate and then runs one frame; a move of 2 or more
			// in a single frame is the reset, and 3600 frames (about 60 s) caps the wait.
			do
			{
				(before, passed) = (car.position, Gate(name));
				Frame();
				reversed |= Speed(car) < -0.5f;
				reversing.Add(Reversing(name));
			}
			while ((car.position - before).magnitude < 2 && ++frames < 3600);
			var gate = passed + 1;
			Assert.True(reversed, name + " reverses first");
			// The first unbroken run of reversing frames must last 89 to 91 frames, about 1.5 s.
			Assert.InRange(reversing.SkipWhile(r => !r).TakeWhile(r => r).Count(), 89, 91);
			Near(gates[gate].position, car.position, 0.5f);
			// A dot product above 0.99 means the car faces within about 8 degrees of the way from
			// this gate to the following one.
			Assert.True(Vector3.Dot(car.forward, (gates[(gate + 1) % 16].position - gates[gate].position).normalized) > 0.99f);
		}
	}
}
