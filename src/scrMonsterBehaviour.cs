/*
 * Drives one monster through dragging, flicking into a corner portal, wandering toward the goal,
 * fleeing, dancing and being squashed by an anvil. All motion happens in LateUpdate using
 * scrTimeKeeper's delta, and it stops while paused or not alive. Touch input arrives through the
 * shared pdr, whose avePhase and aveVel are both read and rewritten here. The public Monster*
 * methods are events from game code that set flags and timers, and LateUpdate checks those flags
 * in a fixed priority order.
 */
using UnityEngine;

/**
	Gets monsters moving (with bounce + squash).
	Drag in the animation data for this monster.
**/

public class scrMonsterBehaviour : MonoBehaviour
{	
	public scrPathDrawReceiver	pdr;
	
	public Camera			mainCamera;
	public scrTimeKeeper	sTK;
	
	public SuperSprite	sprite;
	
	public PackedSprite icecream;
	
	public scrAudioMute soundFx;
	
	public float		smooth = 30;
	protected float		smoothCurr;
	
	public float		speed = 4;
	public float		minSpeed = 1;
	public float		maxSpeed = 1.5f;
	protected float		flySpeed = 2;
	
	public float		inAir;
	
	public int			colourIndex;
		
	protected Vector3	cornerTarget;
	
	public Transform[]	portalObjects;
	
	public Transform	goalObject;
	protected Vector3	goalTarget;
	
	protected float		goalSlerp = 1;
	public float		goalSlerpTarget = 10;
	
	public Vector3		runDir;
	
	protected float		timerMusic;
	
	protected bool		dancing;
	public bool			flying;
	public bool			scared;
	public bool			running;
	public bool			autoSuck;
	public bool			squashMe;
	public bool			blocked;
	public bool			held;
	
	public GameObject	anvilOrigin;
	protected GameObject	anvil;
	protected float			anvilOffset;
	protected float			timerScared;
	
	protected ParticleEmitter bonusAnvilParticle;
	
	private Transform 	myTransform;
	
	protected float 	goalSlerpDelay;
	
	protected float		tauntTicker;
	
	protected float		screamOffset;
	
	public bool			alive;

	void Awake ()
	{
		myTransform = transform;
		goalTarget = goalObject.position;
		InitMe();
	}
	
	/// <summary>
	/// Returns every flag and timer to its default so a deactivated monster can be reused; alive is
	/// left false, so LateUpdate idles until something sets it again.
	/// </summary>
	private void InitMe()
	{
		inAir = 0;
		flying = false;
		scared = false;
		running = false;
		autoSuck = false;
		squashMe = false;
		blocked = false;
		dancing = false;
		held = false;
		anvilOffset = 0;
		timerScared = 0;
		timerMusic = 0;
		goalSlerp = 1;
		tauntTicker = 0;
		screamOffset = 0;
		alive = false;
		runDir = Vector3.zero;
		goalSlerpDelay = 0.5f;
		
		if (pdr != null)
			pdr.InitVars();
	}
	
	/// <summary>
	/// Deactivates the object rather than destroying it, after restoring the run animation's
	/// framerate and hiding the ice cream.
	/// </summary>
	public void DestroyMe()
	{
		if (running) sprite.GetCurAnim().CurrentSprite.SetFramerate(16);
		icecream.Hide(true);
		icecream.StopAnim();
		InitMe();
		gameObject.SetActiveRecursively(false);	
	}
	
	public void MonsterAccepted()
	{
		soundFx.PlaySFX(3);
		DestroyMe();
	}
	
	/// <summary>
	/// Speed rises by 75% up to a cap of 5, so a speed of 4 becomes 5. The random 0.25–1.25 s delay
	/// stops the monster steering back toward the goal right away.
	/// </summary>
	public void MonsterDenied(Vector3 spitDir)
	{
		inAir = 0;
		runDir = spitDir;
		speed = Mathf.Min(speed * 1.75f, 5);
		flying = false;
		blocked = false;
		dancing = false;
		scared = false;
		goalSlerp = 3;
		goalSlerpDelay = 0.25f + Random.value;
	}
	
	public void MonsterBlock()
	{
		flying = false;
		blocked = true;
	}
	
	public void MonsterGotIcecream()
	{
		running = true;
		scared = true;
		runDir = new Vector3(-1,0,0);
		sprite.DoAnim(2);
		sprite.GetCurAnim().CurrentSprite.SetFramerate(32);
		icecream.Hide(false);
		icecream.PlayAnim(0);
		timerScared = 5;
		// Speed is multiplied by ten and capped at 16, so the base speed of 4 becomes 16. The
		// second sound picks effect 4 or 5 at random.
		speed = Mathf.Min(speed * 10, 16);
		soundFx.PlaySFX(2);
		soundFx.PlaySFX(4 + Mathf.FloorToInt(Random.value*1.999f));
	}
	
	public void MonsterScared(float timer)
	{
		// Has an effect only on a monster that is grounded and not flying or running. It flips and
		// shortens runDir, and with a 40% chance it schedules a scream up to 6 s later.
		if(!flying && !running && inAir == 0)
		{
			if (Random.value > 0.6f) screamOffset = sTK.f_time + 6 * Random.value;
			scared = true;
			runDir *= -0.8f;
			timerScared = timer;
			goalSlerp = 5f;
		}
	}
	
	public void MonsterVacuum()
	{
		if (!running)
		{
			autoSuck = true;
			sprite.DoAnim(9);
			pdr.avePhase = TouchPhase.Stationary;
			// A non-zero inAir marks the monster as airborne; with avePhase Stationary, LateUpdate
			// takes the flying branch toward cornerTarget.
			inAir = -50f;
			cornerTarget = portalObjects[colourIndex].position;
			cornerTarget.z = transform.position.z;
			pdr.aveVel = cornerTarget - transform.position;
		}
	}
	
	public void MonsterAnvil(ParticleEmitter peSmoke)
	{
		bonusAnvilParticle = peSmoke;
		squashMe = true;
		// The negative offset is a random delay of up to 2 s before the anvil starts to fall from
		// 40 units above.
		anvilOffset = Random.value * -2;
		anvil = Instantiate(anvilOrigin) as GameObject;
		anvil.transform.position = transform.position + new Vector3(0,40,-0.1f);
		anvil.SetActiveRecursively(true);
		sprite.DoAnim(20);
	}
	
	public void MonsterMusic(float timer)
	{
		if(!flying && inAir == 0)
		{
			dancing = true;
			runDir = Vector3.zero;
			sprite.DoAnim(18);
			timerMusic = timer;
		}
	}
	
	public void FlickToCorner(int c)
	{
		if (inAir == 0) soundFx.PlaySFX(7 + Mathf.FloorToInt(Random.value*2.999f));
		else soundFx.PlaySFX(1);
		sprite.DoAnim(9);
		inAir = -50f;
		cornerTarget = portalObjects[c].position;
		cornerTarget.z = transform.position.y + inAir;
		pdr.aveVel = cornerTarget - myTransform.position;
	}
	
	void LateUpdate ()
	{
		if (!alive) return;
		if (sTK.b_paused) return;
		
		// The squash timeline runs on anvilOffset. From 0 to 0.5 the anvil drops at 80 units/s and
		// the sprite hides after 0.45. From 0.5 to 1.5 the smoke burst fires once. From 1.5 to 2
		// the anvil fades, for example alpha 0.5 at 1.75. After 2 everything is removed.
		if (squashMe)
		{
			anvilOffset += sTK.f_deltaTime;
			if (anvilOffset > 0)
			{
				if (anvilOffset < 0.5f)
				{
					anvil.transform.Translate(0,-80 * sTK.f_deltaTime,0);
					if (anvilOffset > 0.45f) sprite.Hide(true);
				}
				else if (anvilOffset > 2)
				{
					(anvil.GetComponent("PackedSprite") as PackedSprite).Delete();
					Destroy(anvil);
					DestroyMe();	
				}
				else if (anvilOffset > 1.5f)
				{
					Color c = anvil.renderer.material.color;
					c.a = (2 - anvilOffset) * 2;
					anvil.renderer.material.color = c;
				}
				else if (bonusAnvilParticle != null)
				{
					soundFx.PlaySFX(11);
					bonusAnvilParticle.gameObject.SetActiveRecursively(true);
					bonusAnvilParticle.transform.position = transform.position + new Vector3(0,-1.2f,-10);
					bonusAnvilParticle.Emit();
					bonusAnvilParticle = null;
				}
			}
			return;
		}
		
		if (sTK.b_gameOver || running)
		{
			if (!sTK.b_paused)
			{
				if (running)
				{
					Vector3 runner = myTransform.position + runDir.normalized * sTK.f_deltaTime * speed;
					// Setting depth equal to y keeps a walking monster's draw depth tied to its
					// vertical position.
					runner.z = runner.y;
					myTransform.position = runner;
					
					timerScared -=sTK.f_deltaTime;
					if (timerScared != 0)
					{
						if (myTransform.position.x < -20)
							DestroyMe();
					}
				}
				else if (flying)
					myTransform.Translate(pdr.aveVel * sTK.f_deltaTime * 4);
				else
				{
					if (inAir != 0)
					{
						inAir = 0;
						myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, myTransform.position.y);
					}
					sprite.DoAnim(20);
				}
			}
			return;
		}
		
		if (pdr.avePhase == TouchPhase.Began)
		{
			held = true;
			if (inAir == 0) soundFx.PlaySFX(7+Mathf.FloorToInt(Random.value*2.999f));
			sprite.DoAnim(8);
			inAir = -50f;
		}
		
		if (pdr.avePhase != TouchPhase.Stationary)
		{
			Vector3 dragPoint = mainCamera.ScreenToWorldPoint(new Vector3(pdr.avePos.x, pdr.avePos.y, 0));
			dragPoint.z = dragPoint.y + inAir;
			// Eases toward the finger at ten times the frame delta rather than snapping to it.
			myTransform.position = Vector3.Lerp(myTransform.position, dragPoint, sTK.f_deltaTime * 10);
			
			if (pdr.avePhase == TouchPhase.Ended)
			{
				held = false;
				soundFx.PlaySFX(1);
				sprite.DoAnim(9);
				pdr.avePhase = TouchPhase.Stationary;
				// The release velocity is projected onto the walls at x = ±15 and y = ±10 to find
				// which corner it heads for. Corner 0 lies at negative x and positive y, 1 at
				// positive x and y, 2 at positive x and negative y, and 3 at negative x and y.
				int corner = -1;	
				if (pdr.aveVel.x < 0)
				{
					//left
					float k = (-15 - myTransform.position.x) / pdr.aveVel.x;
					float lty = myTransform.position.y + pdr.aveVel.y * k;
					if (lty > 3.5f && lty < 12)
					{
						corner = 0;
					}
					else if (lty < -3.5f && lty > -12)
					{
						corner = 3;
					}
				}
				
				if (corner == -1 && pdr.aveVel.x > 0)
				{
					//right
					float k = (15 - myTransform.position.x) / pdr.aveVel.x;
					float lty = myTransform.position.y + pdr.aveVel.y * k;
					if (lty > 3.5f && lty < 12)
					{
						corner = 1;
					}
					else if (lty < -3.5f && lty > -12)
					{
						corner = 2;
					}
				}
				
				if (corner == -1 && pdr.aveVel.y < 0)
				{
					//top
					float k = (-10 - myTransform.position.y) / pdr.aveVel.y;
					float ltx = myTransform.position.x + pdr.aveVel.x * k;
					if (ltx > 6.5f && ltx < 15)
					{
						corner = 2;
					}
					else if (ltx < -6.5f && ltx > -15)
					{
						corner = 3;
					}
				}
				
				if (corner == -1 && pdr.aveVel.y > 0)
				{
					//bottom
					float k = (10 - myTransform.position.y) / pdr.aveVel.y;
					float ltx = myTransform.position.x + pdr.aveVel.x * k;
					if (ltx > 6.5f && ltx < 15)
					{
						corner = 1;
					}
					else if (ltx < -6.5f && ltx > -15)
					{
						corner = 0;
					}
				}
				
				if (corner == -1)
				{
					if (pdr.aveVel.x == 0)
					{
						if (pdr.aveVel.y > 0)
						{
							if (myTransform.position.x > 6.5f)
								corner = 1;
							else if (myTransform.position.x < -6.5f
							)
								corner = 0;
						}
						if (pdr.aveVel.y < 0)
						{
							if (myTransform.position.x > 6.5f)
								corner = 2;
							else if (myTransform.position.x < -6.5f
							)
								corner = 3;
						}
					}
					if (pdr.aveVel.y == 0)
					{
						if (pdr.aveVel.x > 0)
						{
							if (myTransform.position.y > 3.5f)
								corner = 1;
							else if (myTransform.position.y < -3.5f)
								corner = 2;
						}
						if (pdr.aveVel.x < 0)
						{
							if (myTransform.position.y > 3.5f)
								corner = 0;
							else if (myTransform.position.y < -3.5f)
								corner = 3;
						}
					}
				}	
				// Falls back to the velocity's quadrant, so a zero velocity selects corner 1.
				if (corner == -1)
				{
					if (pdr.aveVel.x < 0)
					{
						if (pdr.aveVel.y < 0)
							corner = 3;
						else
							corner = 0;
					}
					else
					{
						if (pdr.aveVel.y < 0)
							corner = 2;
						else
							corner = 1;
					}
				}
				
				if (corner != -1)
				{
					cornerTarget = portalObjects[corner].position;
					cornerTarget.z = dragPoint.z;
				}
				else
				{
					Debug.Break();
				}
			}
		}
		else if (!held && inAir != 0)
		{
			flying = true;
			
			// Speed eases toward flySpeed and is capped at 15, while the heading slerps toward
			// cornerTarget at a rate that ramps up to smooth, so the flight curves into the
			// portal.
			float currentSpeed = pdr.aveVel.magnitude;
			currentSpeed = Mathf.Lerp(currentSpeed, flySpeed, sTK.f_deltaTime * 2.5f);
			if (currentSpeed > 15) currentSpeed = 15f;
			smoothCurr = Mathf.Lerp(smoothCurr, smooth, sTK.f_deltaTime * 2);
			pdr.aveVel = Vector3.Slerp(pdr.aveVel, cornerTarget - myTransform.position, sTK.f_deltaTime * smoothCurr);
			pdr.aveVel = pdr.aveVel.normalized * currentSpeed;
			myTransform.Translate(pdr.aveVel * sTK.f_deltaTime * 4);
		}
		else if (!held)
		{
			if (scared)
			{
				Vector3 runner = myTransform.position + runDir.normalized * sTK.f_deltaTime * speed;
				runner.z = runner.y;
				if (!running)
				{
					if (screamOffset != 0 && screamOffset < sTK.f_time)
					{
						soundFx.PlaySFX(6);
						screamOffset = 0;
					}
					// A scared monster bounces off the same ±15 by ±10 bounds by flipping the
					// matching component of runDir.
					if (runner.x < -15 && runDir.x < 0) runDir.x = -runDir.x;
					if (runner.x > 15 && runDir.x > 0) runDir.x = -runDir.x;
					if (runner.y < -10 && runDir.y < 0) runDir.y = -runDir.y;
					if (runner.y > 10 && runDir.y > 0) runDir.y = -runDir.y;
				}
				SetRunSprite(runDir);
				myTransform.position = runner;
				
				timerScared -=sTK.f_deltaTime;
				if (timerScared < 0)
				{
					if (!running)
					{
						scared = false;
						timerScared = 0;
					}
					else
						DestroyMe();
				}
			}
			else if (dancing)
			{
				timerMusic -=sTK.f_deltaTime;
				if (timerMusic < 0)
				{
					dancing = false;
					timerMusic = 0;
				}
				else
				{
					if (Random.value > 0.99f)
						sprite.DoAnim(19);
				}
			}
			else
			{
				// There is roughly a 0.03% chance per frame of a taunt animation (18–20), which
				// then freezes movement for about one second.
				if (tauntTicker == 0 && Random.value < 0.0003f)
				{
					tauntTicker = 0.01f;
					sprite.DoAnim(18 + Mathf.FloorToInt(Random.value*2.999f));
				}
				if (tauntTicker != 0 && tauntTicker < 1)
				{
					tauntTicker += sTK.f_deltaTime;
					return;
				}
				
				// The delay counts down first. Once it is below zero it stops changing, so
				// steering toward goalTarget continues every frame after that.
				if (goalSlerpDelay < 0 && goalSlerpDelay > -4)
				{
					runDir = Vector3.Slerp(runDir, goalTarget - myTransform.position, sTK.f_deltaTime * goalSlerp);
				}
				else
				{
					goalSlerpDelay -= sTK.f_deltaTime;
				}
				float currentSpeed = runDir.magnitude;
				currentSpeed = Mathf.Lerp(currentSpeed, speed, sTK.f_deltaTime * 2);

				Vector3 runner = myTransform.position + runDir.normalized * sTK.f_deltaTime * speed;
				runner.z = runner.y;
				myTransform.position = runner;
				runDir.z = 0;
				SetRunSprite(runDir);
			}
		}
	}
	
	private void SetRunSprite(Vector3 v)
	{
		// Splits the angle from straight down into eight 45° sectors, mirrored for positive x. For
		// example, (1,0) gives 6, (-1,0) gives 2 and (0,-1) gives 0. Scared monsters use the same
		// sectors offset by 10.
		float a = Vector3.Angle(new Vector3(0,-1,0), v);
		int t;
		if (v.x > 0) 
			t = (8-Mathf.FloorToInt((a+22.5f) / 45.0f)) % 8;
		else
			t = Mathf.FloorToInt((a+22.5f) / 45.0f) % 8;
		if (scared)
			sprite.DoAnim(10 + t);
		else
			sprite.DoAnim(t);
	}

}
