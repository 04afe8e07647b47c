// The build's scenes, set up in code as the saved scenes hold them (there are no scene files; art is blank).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Each scene is built by hand: objects are made as roots, parented, and wired to the scripts by
/// direct field assignment; the two radii put checkpoints and bonus boxes on the outer circle and
/// the opponents and their gates on the inner one.
/// </summary>
public static class Scenes
{
	/// <summary>The radius of the racing line of the round track; checkpoints span it across.</summary>
	const float Track = 51;
	/// <summary>The radius of the opponents' gates.</summary>
	const float Lane = 44;

	/// <summary>
	/// The object starts as a root and is then parented; SetParent keeps the world position, which
	/// is the origin for every UI object made here, so the local position stays zero. A null parent
	/// keeps it a root, as for each Canvas.
	/// </summary>
	static RectTransform Ui(string name, Transform parent, bool active = true)
	{
		var g = new GameObject(name, typeof(RectTransform));
		g.transform.SetParent(parent);
		g.SetActive(active);
		return (RectTransform)g.transform;
	}

	/// <summary>
	/// The Image goes on the same object as the Button; the listener runs when Game.Command invokes
	/// onClick for a "click".
	/// </summary>
	static Button Button(string name, Transform parent, Action onClick)
	{
		var button = Ui(name, parent).gameObject.AddComponent<Button>();
		button.gameObject.AddComponent<Image>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static Text Label(string name, Transform parent, string text)
	{
		var label = Ui(name, parent).gameObject.AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>A point of the round track at an angle in degrees, driven clockwise from above.</summary>
	static Vector3 At(float degrees, float radius) =>
		new(-radius * MathF.Cos(degrees * MathF.PI / 180), 0, radius * MathF.Sin(degrees * MathF.PI / 180));

	/// <summary>
	/// The object stands on the circle and faces the driving direction: at 90° and radius 51 it is
	/// at (0, 0, 51) with forward (1, 0, 0), the way At moves as the angle grows.
	/// </summary>
	static GameObject Place(string name, float degrees, float radius)
	{
		var g = new GameObject(name);
		g.transform.position = At(degrees, radius);
		g.transform.rotation = Quaternion.AngleAxis(degrees, Vector3.up);
		return g;
	}

	/// <summary>
	/// setUp runs right after the component is added, so its values are in place before the engine
	/// sends it any message.
	/// </summary>
	static T Add<T>(GameObject g, Action<T> setUp) where T : Component
	{
		var component = g.AddComponent<T>();
		setUp(component);
		return component;
	}

	static void Camera(Action<GameObject> setUp)
	{
		// The tag is what lets Camera.main find this camera.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		setUp(camera);
	}

	public static void Menu()
	{
		Camera(c => { });
		var canvas = Ui("Canvas", null);
		var menu = canvas.gameObject.AddComponent<Menu>();
		var panels = new[] { Ui("Main", canvas), Ui("Select", canvas, false), Ui("SelectCar", canvas, false) };
		// Menu keeps its panels in non-public fields, so they are set by reflection; if a field is
		// renamed, GetField returns null and SetValue throws.
		foreach (var (field, panel) in new[] { "main", "select", "selectCar" }.Zip(panels))
			typeof(Menu).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, panel);
		Button("Play", panels[0], menu.SelectMenu);
		Button("Cars", panels[0], menu.SelectCarMenu);
		Button("Exit", panels[0], menu.Exit);
		// Scene indexes 1 and 2 are races in the list that Game.Start gives the engine.
		Button("Level1", panels[1], () => menu.SceneLoad(1));
		Button("Level2", panels[1], () => menu.SceneLoad(2));
		Button("Third", panels[1], menu.Third);
		Button("Back", panels[1], menu.MainMenu);
		Button("RedKart", panels[2], () => menu.SelectCar(0));
		Button("BlueKart", panels[2], () => menu.SelectCar(1));
		Button("Back", panels[2], menu.MainMenu);
	}

	/// <summary>A car like the saved prefabs: the player's cars get UIUserControl.</summary>
	static GameObject Car(string name, bool player)
	{
		// Every car, opponents too, is tagged Player; only the player's cars get layer 10.
		var car = new GameObject(name) { tag = "Player", layer = player ? 10 : 0 };
		Add<Rigidbody>(car, r => r.drag = 0.5f);
		// The box is 2 wide, 2 high and 2.6 long, lifted by 1 so that its bottom is at the car's
		// origin.
		Add<BoxCollider>(car, b => (b.center, b.size) = (new Vector3(0, 1, 0), new Vector3(2, 2, 2.6f)));
		car.AddComponent<CarController>();
		car.AddComponent<CarAudio>();
		car.AddComponent<CarUserControl>();
		if (player)
			car.AddComponent<UIUserControl>();
		Add<CarManager>(car, m => m.laps = 2);
		new GameObject("Body").transform.SetParent(car.transform);
		new GameObject("WheelsHubs").transform.SetParent(car.transform);
		return car;
	}

	/// <summary>
	/// Taking the object out of the scene's roots hides it from Find and the frame loop; the same
	/// object is returned so it can be stored as a prefab reference.
	/// </summary>
	static GameObject Prefab(GameObject prefab)
	{
		Engine.Prefab(prefab);
		return prefab;
	}

	public static void Race()
	{
		var canvas = Ui("Canvas", null);
		var race = new GameObject("RaceManager").AddComponent<RaceManager>();
		Ui("Stat", canvas);
		race.lapText = Label("LapText", canvas, "Lap: 0");
		race.message = Label("Message", canvas, "");
		var weapon = Button("Weapon", canvas, race.Shoot);
		// The weapon button starts hidden and unclickable.
		weapon.interactable = weapon.image.enabled = false;
		Button("Pause", canvas, race.Pause);
		race.pauseMenu = Ui("PauseMenu", canvas);
		Button("Resume", race.pauseMenu, race.Pause);
		Button("MainMenu", race.pauseMenu, race.MainMenu);
		Button("Exit", race.pauseMenu, race.Exit);
		race.UIControl = new[] { Ui("Steering", canvas), Ui("Pedals", canvas) };
		Ui("SteeringWheel", race.UIControl[0]).gameObject.AddComponent<SteeringWheel>();
		Ui("Accel", race.UIControl[1]).gameObject.AddComponent<LongPress>();
		Ui("Break", race.UIControl[1]).gameObject.AddComponent<LongPress>();
		// The row is made as a root and turned into a prefab below; its Text child goes with it,
		// since it is reached only through the row.
		var row = Ui("StatUnit", null);
		row.gameObject.AddComponent<StatUnit>();
		Label("Text", row, "");
		race.statUnit = Prefab(row.gameObject);
		Camera(c => c.AddComponent<SmoothFollow>());
		// Eight checkpoints every 45° on the racing line, Checkpoint0 at 0° and Checkpoint2 at (0,
		// 0, 51); each is a trigger 30 wide across the track and 1 deep along it.
		race.cp = Enumerable.Range(0, 8).Select(i => Place("Checkpoint" + i, i * 45, Track)).ToArray();
		foreach (var checkpoint in race.cp)
		{
			// Checkpoints and bonus boxes share layer 12.
			checkpoint.layer = 12;
			Add<BoxCollider>(checkpoint, b => (b.isTrigger, b.size) = (true, new Vector3(30, 4, 1)));
		}
		// The start lies at -6°, just before Checkpoint0 in the driving direction, and faces along
		// the track.
		race.startPos = Place("StartPos", -6, Track).transform;
		race.carList = new[] { Prefab(Car("RedKart", true)), Prefab(Car("BlueKart", true)) };
		var explosion = Prefab(new GameObject("Explosion"));
		race.weapons = new Weapon[]
		{
			Weapon<Fireball>(g =>
			{
				Add<Rigidbody>(g, r => r.mass = 2);
				g.AddComponent<SphereCollider>();
			}, f => f.explode = explosion),
			Weapon<TNT>(g => g.AddComponent<BoxCollider>(), t => t.explode = explosion),
			Weapon<Shield>(g => Add<SphereCollider>(g, s => s.radius = 3), s => { }),
		};
		// Bonus boxes sit at -3°, 120° and 240° on the racing line; the first lies between the
		// start and Checkpoint0.
		foreach (var degrees in new[] { -3, 120, 240 })
		{
			var box = Place("Bonus" + degrees, degrees, Track);
			box.layer = 12;
			Add<BoxCollider>(box, b => (b.isTrigger, b.size) = (true, Vector3.one * 1.5f));
			box.AddComponent<BonusPickUp>();
		}
		var path = new GameObject("Path").AddComponent<Path>();
		// Sixteen gates every 22.5° on the inner circle of radius 44, Gate4 at 90°; each becomes a
		// child of the Path object.
		path.vorota_ = Enumerable.Range(0, 16).Select(i => Place("Gate" + i, i * 22.5f, Lane).transform).ToArray();
		foreach (var gate in path.vorota_)
		{
			gate.tag = "Vorota";
			gate.SetParent(path.transform);
			// Each gate's id is its index in the array, the same number as in its name.
			Add<Vorota>(gate.gameObject, v => (v.id, v.pt) = (Array.IndexOf(path.vorota_, gate), path));
		}
		// Opponent1 starts at -40°, between Gate14 at 315° and Gate15 at 337.5°; Opponent2 starts
		// at -8°, between Gate15 and Gate0.
		Opponent<Car_AI>("Opponent1", -40, 14, race, path);
		Opponent<Car_AI_1>("Opponent2", -8, 0, race, path);
		// The wall stands outside the track at radius 63; the extra quarter turn lays its 20-long
		// side along the track instead of across it.
		var wall = Place("Wall", 112.5f, 63);
		wall.transform.Rotate(Vector3.up, 90);
		Add<BoxCollider>(wall, b => b.size = new Vector3(20, 3, 1));
	}

	/// <summary>A weapon prefab with its parts and a blank icon named after it.</summary>
	static Weapon Weapon<T>(Action<GameObject> parts, Action<T> setUp) where T : Weapon
	{
		// The prefab is named after the script type, as "Fireball", and its icon gets the same
		// name.
		var weapon = new GameObject(typeof(T).Name);
		parts(weapon);
		var script = Add(weapon, setUp);
		script.icon = new Sprite { name = weapon.name };
		Prefab(weapon);
		return script;
	}

	/// <summary>An opponent in the scene, driven by Car_AI or Car_AI_1 from the gate it has passed.</summary>
	static void Opponent<T>(string name, float degrees, int passedGate, RaceManager race, Path path) where T : MonoBehaviour
	{
		var car = Car(name, false);
		car.transform.position = At(degrees, Lane);
		car.transform.rotation = Quaternion.AngleAxis(degrees, Vector3.up);
		// dynamic lets both AI types be set up by field name with no shared base type; a field
		// that is missing or of another type fails only at run time.
		dynamic ai = car.AddComponent<T>();
		(ai.cm, ai.rm, ai.cc, ai.rigid, ai.pt) = (car.GetComponent<CarManager>(), race, car.GetComponent<CarController>(), car.GetComponent<Rigidbody>(), path);
		(ai.current_path, ai.MotorForce, ai.SteerForce, ai.maxspeed) = (passedGate, 1f, 1f, 15f);
		(ai.FRW_Ray_pos, ai.ray_height, ai.FrontSensDist, ai.Front_Sensor_Angle) = (1f, 0.4f, 0.8f, 30f);
	}
}
