/*
 * On click, deactivates every object in one list and then activates every object in another,
 * children included.
 */
using UnityEngine;

[System.Serializable]
public class btnGeneralShow : MonoBehaviour {
	public GameObject[] hide;
	public GameObject[] show;
	
	public virtual void Update () {
	
	}
	
	public virtual void OnMouseUp() {
		foreach (GameObject go in hide) {
			go.SetActiveRecursively(false);
		}
		// Shows run after hides, so an object in both lists ends up active.
		foreach (GameObject go in show) {
			go.SetActiveRecursively(true);
		}
	}
}
