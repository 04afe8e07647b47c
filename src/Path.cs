/*
 * Shows and enables only the gate child at index next, hiding and disabling every other one each
 * frame, and draws lines between child positions in the editor.
 */
using UnityEngine;
using UnityEngine.UI;
public class Path : MonoBehaviour {
	public Transform[] vorota;
	public Transform[] vorota_;
	public int next = 0;

	void Start () {
		vorota = new Transform[transform.GetComponentsInChildren<Vorota>().Length];
		for(int i=0;i<vorota.Length;i++){
			vorota[i] = transform.GetChild(i).transform;
		}
	}
	void Update(){
		for(int i=0;i<vorota_.Length;i++){
			if(i != next){
				vorota_[i].gameObject.SetActive(false);
				vorota_[i].GetComponent<Vorota>().enabled = false;
			}else{
				vorota_[i].gameObject.SetActive(true);
				vorota_[i].GetComponent<Vorota>().enabled = true;
			}
		}
	}
	void OnDrawGizmos(){
		vorota = GetComponentsInChildren<Transform>();
		for(int i=0;i<vorota_.Length;i++){
			vorota_[i] = transform.GetChild(i).transform;
		}
		for(int i = 1; i < vorota.Length; i++) {
			// Index 0 holds this object itself, so starting at 2 links only child transforms,
			// never the parent.
			if (i >= 2) {
				Gizmos.DrawLine(vorota[i].position, vorota[i -1].position);
			}
		}
	}
}
