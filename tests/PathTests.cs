/*
 * Tests path drawing in a bare scene built by Ground, where a route drawn with the mouse is
 * followed by a runner. The drawing controller follows its own route, and the old receiver follows
 * a route handed to it by the old manager. Both routes end at screen point 400, 280, so both
 * runners finish in the same world area.
 */
using UnityEngine;
using Xunit;

public class PathTests
{
	/// <summary>A camera, a clock that runs, and the ground on layer 8.</summary>
	static void Ground(System.Action more)
	{
		Host.Reset();
		Host.Build(() =>
		{
			new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -100);
			new GameObject("TimeKeeper").AddComponent<scrTimeKeeper>().b_autoStart = true;
			GameObject ground = new GameObject("Ground") { layer = 8 };
			ground.AddComponent<BoxCollider>().size = new Vector3(40, 30, 1);
			more();
		});
	}

	static GameObject Runner<T>() where T : Component
	{
		GameObject g = new GameObject("Runner");
		g.AddComponent<Rigidbody>();
		LineRenderer line = g.AddComponent<LineRenderer>();
		// The path component gets the LineRenderer through its public pathRenderer field, set by
		// reflection since the type is known only as T.
		g.AddComponent<T>().GetType().GetField("pathRenderer").SetValue(g.GetComponent<T>(), line);
		return g;
	}

	[Fact]
	public void ControllerFollowsTheRouteThatWasDrawn()
	{
		GameObject runner = null;
		Ground(() =>
		{
			runner = Runner<scrPathDrawController>();
			runner.GetComponent<scrPathDrawController>().keyboardInput = true;
		});
		Play.Do("mouse 360 240", "down", "mouse 380 260", "mouse 400 280");
		// The line is shown while the route is still being drawn.
		Assert.True(runner.GetComponent<LineRenderer>().enabled);
		Play.Do("up", "wait 0.3");
		Assert.InRange(runner.transform.position.x, 1, 7.5f);
		Play.Do("wait 3");
		Assert.InRange(runner.transform.position.x, 9, 11);
		Assert.InRange(runner.transform.position.y, 7.5f, 9.5f);
	}

	[Fact]
	public void OldReceiverTakesUpTheRouteTheManagerHandsIt()
	{
		GameObject runner = null;
		Ground(() =>
		{
			scrPathDrawManagerOld pdm = new GameObject("PathDrawManager").AddComponent<scrPathDrawManagerOld>();
			pdm.keyboardInput = true;
			pdm.keepAllPaths = true;
			// The manager picks only on layer 9, so the runner is put on that layer and given a
			// collider to be picked by.
			pdm.pickerLayer = 9;
			runner = Runner<scrPathDrawReceiverOld>();
			runner.layer = 9;
			runner.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			runner.transform.position = new Vector3(0, 0, -5);
		});
		Play.Do("mouse 240 160", "down", "mouse 300 200", "mouse 360 240", "mouse 400 280", "up", "wait 3");
		Assert.InRange(runner.transform.position.x, 9, 11);
		Assert.InRange(runner.transform.position.y, 7.5f, 9.5f);
	}
}
