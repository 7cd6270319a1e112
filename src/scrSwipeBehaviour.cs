using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component changes nothing on its object.
/// </summary>
public class scrSwipeBehaviour : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
