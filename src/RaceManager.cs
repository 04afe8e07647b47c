/*
 * Spawns the selected car, then holds every car, AI and control panel still for a five-second
 * countdown before releasing them together. It also rebuilds the standings list, shows the lap,
 * forwards the shoot button to the player's car and toggles pause through the time scale.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using UnityStandardAssets.Vehicles.Car;

public class RaceManager : MonoBehaviour {

	public GameObject[] cp;
	public CarManager[] players;
	public Text lapText;
	public bool paused = false;
	public GameObject statUnit;
	private GameObject stat;
	private float startTimer;
	public RectTransform[] UIControl;
	public Text message;
	public RectTransform pauseMenu;
	[HideInInspector]
	public Button Weap;
	public Weapon[] weapons;
	private CarManager player;
	public Transform startPos;
	public GameObject[] carList;

	// Use this for initialization
	void Start () {
		// Time.timeScale outlives the scene, so a race left paused would start frozen.
		Time.timeScale = 1;

		GameObject player_obj = Instantiate(carList[PlayerPrefs.GetInt("PlCar")], startPos.position, startPos.rotation) as GameObject;
		Camera.main.GetComponent<SmoothFollow>().target = player_obj.transform;

		// The player car is the one holding a UIUserControl; players then gathers every CarManager
		// in the scene, the player's among them.
		player = FindObjectOfType<UIUserControl>().GetComponent<CarManager>();
		Weap = GameObject.Find("Weapon").GetComponent<Button>();
		stat = GameObject.Find("Stat");
		players = FindObjectsOfType<CarManager>();
		UpdateStat();
		foreach(CarManager obj in players){
			obj.GetComponent<CarController>().enabled = false;
		}
		foreach(RectTransform obj in UIControl){
			obj.gameObject.SetActive(false);
		}
		foreach(Car_AI ai in FindObjectsOfType<Car_AI>()){
			ai.enabled = false;
		}
		foreach(Car_AI_1 ai in FindObjectsOfType<Car_AI_1>()){
			ai.enabled = false;
		}
		startTimer = 5f;
		pauseMenu.gameObject.SetActive(false);
	}
	public void Shoot(){
		player.Shoot();
	}
	public void MainMenu(){
		Application.LoadLevel(0);
	}
	public void Exit(){
		Application.Quit();
	}
	private void StartRace(){
		// Zeroing the timer stops Update from counting down again.
		startTimer = 0;
		foreach(CarManager obj in players){
			obj.GetComponent<CarController>().enabled = true;
		}
		foreach(RectTransform obj in UIControl){
			obj.gameObject.SetActive(true);
		}
		foreach(Car_AI ai in FindObjectsOfType<Car_AI>()){
			ai.enabled = true;
			ai.player = FindObjectOfType<UIUserControl>().GetComponent<Rigidbody>();
		}
		foreach(Car_AI_1 ai in FindObjectsOfType<Car_AI_1>()){
			ai.enabled = true;
			ai.player = FindObjectOfType<UIUserControl>().GetComponent<Rigidbody>();
		}

		// UIUserControl ignores input until this call, so nothing drives the player car before the
		// start.
		player.GetComponent<UIUserControl>().Initiate();
	}
	// Update is called once per frame
	void Update () {
		if(startTimer > 0){
			startTimer -= Time.deltaTime;
			// RoundToInt shows 4.6 seconds left as "Wait 5", and anything under 0.5 reads "Wait
			// 0".
			message.text = "Wait " + Mathf.RoundToInt(startTimer);
			if(startTimer <= 0){
				StartRace();
				message.text = string.Empty;
			}
		}
	}
	void FixedUpdate(){
	}
	public void UpdateStat(){ // вывод рейтинга на экран
		foreach(StatUnit obj in FindObjectsOfType<StatUnit>()){
			// Old rows are removed so each call rebuilds the list from scratch.
			Destroy(obj.gameObject);
		}
		// OrderBy is stable, so the last sort wins: cars rank by lap descending, ties by nextCp
		// descending, then by smaller dist. Two cars on lap 3 at checkpoint 4 are ordered by lower
		// dist.
		var standings = players.OrderBy(player => player.dist)
			.OrderBy(player => -player.nextCp)
				.OrderBy(player => -player.lap);
		foreach(CarManager obj in standings){
			GameObject inst = Instantiate(statUnit, Vector3.zero, Quaternion.identity) as GameObject;
			inst.transform.SetParent(stat.transform);
			inst.transform.GetComponentInChildren<Text>().text = obj.gameObject.name;
		}
	}
	public void SetLap(int lap){
		lapText.text = "Lap: "+ lap;
	}
	public void Pause(){
		if(!paused){
			// With timeScale 0, deltaTime is also 0, so the start countdown halts while paused.
			Time.timeScale = 0;
			paused = true;
			pauseMenu.gameObject.SetActive(true);
		}else if(paused){
			Time.timeScale = 1;
			paused = false;
			pauseMenu.gameObject.SetActive(false);
		}
	}
}
