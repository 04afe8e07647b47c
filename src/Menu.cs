/*
 * Shows exactly one of three menu panels at a time, saves the chosen car index under the "PlCar"
 * preference key, and loads scenes or quits. Choosing a car returns straight to the main panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	[SerializeField]private RectTransform main;
	[SerializeField]private RectTransform select;
	[SerializeField]private RectTransform selectCar;
	public void MainMenu(){
		main.gameObject.SetActive(true);
		select.gameObject.SetActive(false);
		selectCar.gameObject.SetActive(false);
	}
	public void SelectMenu(){
		main.gameObject.SetActive(false);
		select.gameObject.SetActive(true);
		selectCar.gameObject.SetActive(false);
	}
	public void SelectCarMenu(){
		main.gameObject.SetActive(false);
		select.gameObject.SetActive(false);
		selectCar.gameObject.SetActive(true);
	}

	public void SceneLoad(int level){
		StartCoroutine(Level(level));
	}
	public void Third(){
		Application.LoadLevel(3);
	}
	public void Exit(){
		Application.Quit();
	}
	public void SelectCar(int num){
		// RaceManager.Start reads this key to pick which carList prefab to spawn.
		PlayerPrefs.SetInt("PlCar", num);
		MainMenu();
	}
	public IEnumerator Level(int level){
		AsyncOperation async = Application.LoadLevelAsync(level);
		yield return async;
		Application.LoadLevel(level);
	}
}
