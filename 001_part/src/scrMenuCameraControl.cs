using UnityEngine;

public class scrMenuCameraControl : MonoBehaviour
{
	public Vector3[]	scrollVectors;
	public float[]		scrollTimes;
	public Camera	scrollCamera;
	
	protected float		scrollOffset;
	protected float		scrollTimer;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	public void ScrollCameraUp()
	{
		scrollTimer = scrollTimes[0];
	}
	
	public void ScrollCameraDown()
	{
		scrollTimer = scrollTimes[1];
	}
}
