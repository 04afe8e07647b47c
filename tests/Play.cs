using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plays the example as a user would: its scenes, its typed input.</summary>
static class Play
{
	public static string Run(params string[] lines) => string.Concat(lines.Select(Game.Command));

	/// <summary>From the menu into a race, whose countdown has just begun.</summary>
	public static void Race(string level = "Level1")
	{
		Game.Start();
		Run("click Play", "click " + level, "wait 0.1");
	}

	/// <summary>A race whose countdown is over.</summary>
	public static void Started()
	{
		Race();
		Run("wait 5");
	}

	public static void Frame() => Run("wait 0.0167");
	public static CarManager Player => Object.FindObjectOfType<UIUserControl>().GetComponent<CarManager>();
	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static string Message => Find<Text>("Message").text;
	public static float Speed(Component car) => Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.forward);
	public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
		Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
}
