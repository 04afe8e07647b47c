// The start: plays the Unity player's part and no more. It sets up the build's scenes, runs frames,
// passes the typed input to the game and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

public static class Game
{
	static void Main()
	{
		Start();
		string line;
		// The loop ends when a script calls Application.Quit, which sets Engine.quit, or when
		// standard input runs out.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	/// <summary>A new run at scene 0.</summary>
	public static void Start()
	{
		// With the invariant culture, float.Parse reads "0.5" with a dot on any machine, and Show
		// prints its numbers with a dot too.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Start(Scenes.Menu, Scenes.Race, Scenes.Race, Scenes.Race);
	}

	/// <summary>Runs one line of input; each but wait and show is handled within one frame.</summary>
	public static string Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Find sees only active objects, so an inactive or missing name leaves target null: click
		// then does nothing, press and release match no case, and each still runs one frame.
		var target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		switch (words.FirstOrDefault())
		{
			case "click":
				var button = target?.GetComponent<Button>();
				// A missing or destroyed button tests false, and a button that is not interactable
				// ignores the click.
				if (button && button.interactable)
					button.onClick.Invoke();
				break;
			case "press" when target:
				ExecuteEvents.PointerDown(target);
				break;
			case "release" when target:
				ExecuteEvents.PointerUp(target);
				break;
			case "steer":
				var wheel = Object.FindObjectOfType<SteeringWheel>();
				if (wheel)
					wheel.wheelAngle = float.Parse(words[1]);
				break;
			case "axis":
				CrossPlatformInputManager.SetAxisValue(words[1], float.Parse(words[2]));
				break;
			case "wait":
				// Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames and
				// "wait 0.001" runs none.
				for (int frames = (int)Math.Round(float.Parse(words[1]) * 60); frames > 0 && !Engine.quit; frames--)
					Engine.Frame();
				return "";
			case "show":
				return Show();
		}
		// Every other command, an empty or unknown one included, ends in exactly one frame.
		Engine.Frame();
		return "";
	}

	static string Show()
	{
		var screen = new StringBuilder($"scene {Application.loadedLevel}\n");
		// Only UI objects (those with a RectTransform) that are active in the hierarchy are
		// listed, each indented two spaces per ancestor: SteeringWheel under Steering under Canvas
		// gets four.
		foreach (var g in Engine.Objects().Where(g => g.activeInHierarchy && g.transform is RectTransform))
		{
			for (var t = g.transform.parent; t; t = t.parent)
				screen.Append("  ");
			screen.Append(g.name);
			if (g.GetComponent<Text>() is Text text)
				screen.Append(": " + text.text);
			if (g.GetComponent<Button>() is Button button)
				screen.Append((button.image.enabled && button.image.overrideSprite ? $" [{button.image.overrideSprite.name}]" : "")
					+ (button.interactable ? "" : " (not interactable)"));
			screen.AppendLine();
		}
		foreach (var car in Object.FindObjectsOfType<CarManager>())
			screen.AppendLine($"car {car.name} at {car.transform.position} speed {car.GetComponent<Rigidbody>().velocity.magnitude:F1} lap {car.lap} next checkpoint {car.nextCp}");
		if (Camera.main)
			screen.AppendLine($"camera at {Camera.main.transform.position}");
		return screen.ToString();
	}
}
