/*
 * Glides scrollCamera to one of two preset positions. ScrollCameraUp and ScrollCameraDown choose
 * the target and its duration, and Update eases the camera toward it until the timer runs out.
 */
using UnityEngine;

public class scrMenuCameraControl : MonoBehaviour
{
	public Vector3[]	scrollVectors;
	public float[]		scrollTimes;
	public Camera	scrollCamera;
	
	protected float		scrollOffset;
	protected float		scrollTimer;
	protected int		scrollTarget;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (scrollTimer > 0)
		{
			// The step is this frame's share of the time left. With 0.5 s left and a 0.1 s frame,
			// the camera moves a fifth of the remaining distance; the final frame is clamped to 1.
			scrollOffset = Mathf.Min(Time.deltaTime / scrollTimer, 1);
			scrollCamera.transform.position = Vector3.Lerp(scrollCamera.transform.position, scrollVectors[scrollTarget], scrollOffset);
			scrollTimer -= Time.deltaTime;
		}
	}
	
	public void ScrollCameraUp()
	{
		scrollTimer = scrollTimes[0];
		scrollTarget = 0;
	}
	
	public void ScrollCameraDown()
	{
		scrollTimer = scrollTimes[1];
		scrollTarget = 1;
	}
}
