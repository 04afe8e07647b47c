using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This marks standings rows, so UpdateStat can find and destroy them before rebuilding.
/// </summary>
public class StatUnit : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
