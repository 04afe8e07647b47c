/*
 * Tests of the menus and of the player's race, driven by typed commands: the buttons that switch
 * the three menu panels, the saved car choice and Exit; loading a level with the chosen kart and
 * the camera; a countdown that holds the car and hides its controls; throttle, brake, wheel and
 * handbrake; laps that only the next checkpoint advances; standings order; and pause. Each test
 * begins from Game.Start, either directly or through Race or Started, so no state carries over
 * from the one before.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using Xunit;
using static Play;

public class RaceTests
{
	[Fact]
	public void MenuButtonsLeaveTheirOnePanelAndChoosingACarSavesIt()
	{
		Game.Start();
		// Panels names the menu panels that GameObject.Find currently returns, so each check
		// proves that exactly one panel is showing.
		string[] Panels() => new[] { "Main", "Select", "SelectCar" }.Where(p => GameObject.Find(p)).ToArray();
		Assert.Equal(new[] { "Main" }, Panels());
		Run("click Play");
		Assert.Equal(new[] { "Select" }, Panels());
		Run("click Back", "click Cars");
		Assert.Equal(new[] { "SelectCar" }, Panels());
		Run("click BlueKart");
		Assert.Equal(new[] { "Main" }, Panels());
		// Choosing BlueKart stores 1 under PlCar.
		Assert.Equal(1, PlayerPrefs.GetInt("PlCar"));
		Run("click Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void LevelButtonsLoadTheRaceWithTheChosenCarFollowedByTheCamera()
	{
		Race("Level2");
		// Level2 loads scene index 2, and the Third button used below loads index 3.
		Assert.Equal(2, Application.loadedLevel);
		var car = Player.transform;
		Assert.Equal("RedKart(Clone)", car.name);
		Near(GameObject.Find("StartPos").transform.position, car.position);
		// The camera sits 10 behind the car and 5 above it.
		Near(car.position - car.forward * 10 + Vector3.up * 5, Camera.main.transform.position);
		Run("click Pause", "click MainMenu", "click Cars", "click BlueKart", "click Play", "click Third", "wait 0.1");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal("BlueKart(Clone)", Player.name);
	}

	[Fact]
	public void CountdownHoldsTheCarsAndHidesTheControlsUntilItEnds()
	{
		Race();
		var car = Player;
		var start = car.transform.position;
		var messages = new List<string> { Message };
		// The loop keeps pressing Accel until a press gives output or the message clears; on each
		// pass the control must stay hidden, the car must not move and every new message is kept.
		while (Run("press Accel") == "" && Message != "")
		{
			Assert.Null(GameObject.Find("Accel"));
			Assert.Equal(start, car.transform.position);
			if (messages.Last() != Message)
				messages.Add(Message);
		}
		Assert.Equal(new[] { "Wait 5", "Wait 4", "Wait 3", "Wait 2", "Wait 1", "Wait 0" }, messages);
		Run("press Accel", "wait 1");
		Assert.True(Speed(car) > 5);
	}

	[Fact]
	public void AccelBreakWheelAndHandbrakeDriveTheCar()
	{
		Started();
		var car = Player;
		Run("press Accel", "wait 2");
		var heading = car.transform.forward;
		Run("steer 100", "wait 0.5", "steer 0");
		// A positive y in the cross product means the new heading lies to the right of the old
		// one, and 0.3 is roughly 17 degrees.
		Assert.True(Vector3.Cross(heading, car.transform.forward).y > 0.3f, "a positive wheel turns right");
		var fast = Speed(car);
		Assert.True(fast > 10);
		Run("press Break", "wait 0.5");
		// With Accel and Break both held, the car keeps nearly all its speed.
		Assert.True(Speed(car) > fast - 1, "Accel wins when both are held");
		Run("release Accel", "wait 0.5");
		Assert.InRange(Speed(car), 0.1f, fast - 5);
		Run("wait 2", "release Break");
		// After 2 more seconds of Break, the stopped car is moving backwards faster than 1.
		Assert.True(Speed(car) < -1, "Break reverses once stopped");
		Run("press Accel", "wait 2");
		Run("release Accel", "wait 0.1");
		var before = Speed(car);
		// The Jump axis acts as the handbrake, taking more than 40% off the speed in 0.3 s.
		Run("axis Jump 1", "wait 0.3", "axis Jump 0");
		Assert.True(Speed(car) < before * 0.6f);
	}

	[Fact]
	public void OnlyTheNextCheckpointCountsAndTheLastLapEndsTheDrive()
	{
		Started();
		var car = Player;
		// A wheel of 18.7 aims the car through checkpoint 0, which puts it on lap 1 with
		// checkpoint 1 next.
		Run("steer 18.7", "press Accel", "wait 1");
		Assert.Equal((1, 1), (car.lap, car.nextCp));
		Assert.Equal("Lap: 1", Find<Text>("LapText").text);
		Run("release Accel", "press Break", "wait 3", "release Break");
		// Reversing back through checkpoint 0 must leave the lap and the next checkpoint
		// unchanged.
		Assert.True(GameObject.Find("Checkpoint0").transform.InverseTransformPoint(car.transform.position).z < -2, "back through checkpoint 0");
		Assert.Equal((1, 1), (car.lap, car.nextCp));
		Run("press Accel", "wait 25");
		Assert.Equal(2, car.lap);
		Assert.True(car.GetComponent<CarController>().enabled, "it drives its last lap");
		Run("wait 10");
		// The final lap ends at checkpoint 0, which moves the next checkpoint to 1 and turns the
		// controller off.
		Assert.Equal((2, 1), (car.lap, car.nextCp));
		Assert.False(car.GetComponent<CarController>().enabled);
		Run("wait 15");
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.1f, "it coasts to rest");
	}

	[Fact]
	public void StandingsListEveryCarByLapCheckpointAndDistance()
	{
		Started();
		Run("steer 18.7", "press Accel");
		var stat = GameObject.Find("Stat").transform;
		List<Transform> Rows() => Enumerable.Range(0, stat.childCount).Select(stat.GetChild).ToList();
		var rows = Rows();
		int refreshed = 0;
		for (int frame = 0; frame < 1200; frame++)
		{
			Frame();
			// Rows are compared by Transform, so only a rebuilt list counts as a refresh.
			if (Rows().SequenceEqual(rows))
				continue;
			(rows, refreshed) = (Rows(), refreshed + 1);
			var cars = Object.FindObjectsOfType<CarManager>();
			var listed = rows.Select(r => cars.Single(c => c.name == r.GetComponentInChildren<Text>().text)).ToList();
			Assert.Equal(cars.Length, listed.Count);
			// The rows must already be sorted by lap (high first), then next checkpoint (high
			// first), then dist (low first); OrderBy is stable, so ties keep their listed order.
			Assert.True(listed.OrderBy(c => (-c.lap, -c.nextCp, c.dist)).SequenceEqual(listed), frame + ": " + string.Join(" ", listed.Select(c => (c.name, c.lap, c.nextCp, c.dist))));
		}
		// Over 1200 frames (about 20 s) the list must be rebuilt more than 8 times.
		Assert.True(refreshed > 8);
	}

	[Fact]
	public void PauseStopsTimeAndItsMenuResumesLeavesOrExits()
	{
		Race();
		Run("wait 1");
		var message = Message;
		Run("click Pause", "wait 2");
		// While paused, the countdown message stays frozen.
		Assert.Equal(message, Message);
		Assert.NotNull(GameObject.Find("PauseMenu"));
		Run("click Resume", "wait 1");
		Assert.NotEqual(message, Message);
		Assert.Null(GameObject.Find("PauseMenu"));
		Run("click Pause", "click MainMenu", "click Play", "click Level1", "wait 1.1");
		// Starting again from the menu resets the countdown: 1.1 s in, it reads Wait 4.
		Assert.Equal("Wait 4", Message);
		Run("click Pause", "click Exit");
		Assert.True(Engine.quit);
	}
}
