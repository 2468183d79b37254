/*
 * Runs the player paddle. Start spawns a visual block model, finds its "HONGO" child and spawns
 * the first ball. Each Update moves the player along x by keyboard or mouse within clamped bounds
 * and copies that x onto the model. It also turns and tilts the model, picks walk or idle
 * animations and walk sounds, and publishes intent through the static movementTo. AddPowerup and
 * PlayBounce only set flags; Update then applies those flags to the shared GUISettingss factors
 * and the hat animation. BallChecker runs alongside, spending a life and respawning a ball
 * whenever none is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerController: MonoBehaviour 
{
	public GameObject playerBlock; // bloque jugador
	public GameObject ball; // una bola
	public GameObject bullet; // disparo
	
	public float limit; //limite lateral optimo
	public float leftOffset; //limite lateral izquierdo
	public float rightOffset; //limite lateral derecho
	public float speed; //velocidad de movimiento horizontal
	
	/// <summary>
	/// AddPowerup acts only on 1 (ball size) and 2 (ball speed); any other non-zero value still
	/// counts as active until the time limit.
	/// </summary>
	public int powerUp; //si es diferente de cero , tenemos un active powerup que es 1 de 2
	
	public float fireFrequency; //frecuencia disparo
	public float powerupTimeLimit; //tiempo que dura un powerup
	
	public float rotSpeed; //velocidad de rotacion horizontal
	public float maxRotAngle; //angulo maximo de rotacion (max = maxRotangle , min = -MaxRotAngle)
	
	public float tiltSpeed; //velocidad de rotacion vertical
	public float maxTiltAngle; //angulo maximo de close/look back
	
	public float walkAnimationSpeed; //velocidad animacion caminar
	public float idleAnimationSpeed; //velocidad animacion descanso
	public float bounceAnimationSpeed; //velocidad animacion boing
	
	public float bounceSpeed; 	//velocidad movimiento gorro boncepad
	public float bounceLimit; //limite de subida y bajada del gorro
	
	public float ballSpeedIncFactor; //factor incremento velocidad
	
	public float maxBallSize; //factor sobre el tamaño de la bola
	public float sizeIncFactor;	
	
	public float fastRunPitch;
	public float slowRunPitch;
	
	/// <summary>
	/// Keyboard movement sign: -1 left, 1 right, 0 still; multiplied into the x step in Update.
	/// </summary>
	private int direction;
	private GameObject instanceOb;
	/// <summary>
	/// Only index 0 is ever written.
	/// </summary>
	private GameObject[] balls;
	private float innerSpeed;
	/// <summary>
	/// limit minus half the block's width, so the block's edge rather than its centre stops at
	/// limit: limit 10, scale.x 2 gives 9.
	/// </summary>
	private float innerLimit;
	private float newSize;
	private float oldSize;
	
	private bool allowShoot;
	/// <summary>
	/// Seconds since AddPowerup, recomputed each Update from powerupOffsetTime.
	/// </summary>
	private float powerupTimer;
	private float powerupOffsetTime;
	
	private Vector3 screenSpace;
	private Quaternion rotCorr = Quaternion.identity;
	private Quaternion rotBase = Quaternion.identity;
	
	private Transform fungus;
	
	/// <summary>
	/// Bounce state: isBounce while the hat dip is running, isBounceReturn once the hat has reached
	/// its lowest point and is rising back.
	/// </summary>
	private bool isBounce;
	private bool isBounceReturn;
	private Vector3 fungusOrigPos;
	
	private float idleTimer;
	private float idleOffsetTime;
	private int rdn;
	
	/// <summary>
	/// 2 means the ball speed factor was halved and is climbing back to 1; reset to 0 when it
	/// arrives.
	/// </summary>
	private int speedChange;
	/// <summary>
	/// 1 means the size factor has not yet been applied; Update applies it once and clears the
	/// flag.
	/// </summary>
	private int sizeChange;
	
	/// <summary>
	/// Static, so other scripts read it without a reference: "back", "forward", "jump" or empty,
	/// rewritten by Update every frame unless noted.
	/// </summary>
	[NonSerialized]
	public static string movementTo;
	
	private GnomeAudioController soundPlayer;
	
	/// <summary>
	/// Everything here must exist before Update runs, because Update uses instanceOb, fungus and
	/// soundPlayer without null checks.
	/// </summary>
	public virtual void Start () {
		movementTo = String.Empty;
		
		soundPlayer = (GnomeAudioController) GetComponent(typeof(GnomeAudioController));
		
		balls = new GameObject[3];
		
		//inicializar las matrices de rotaciones
		Vector3 corrAngles = rotCorr.eulerAngles;
		corrAngles.x = 90;
		rotCorr.eulerAngles = corrAngles;
		rotBase.eulerAngles = new Vector3(0.0f,270.0f,270.0f);
		
		// The model is spawned 5 units below the player and turned to 260 degrees on y; only its x
		// follows the player afterwards.
		instanceOb = (GameObject) Instantiate(playerBlock, new Vector3 (this.transform.position.x, this.transform.position.y - 5, 0), Quaternion.identity);
		Vector3 blockAngles = instanceOb.transform.eulerAngles;
		blockAngles.y = 260;
		instanceOb.transform.eulerAngles = blockAngles;
		// Finds the hat by child name; if no such child exists, the next line throws.
		fungus = instanceOb.transform.Find("HONGO");
		fungusOrigPos = fungus.localPosition;
		
		// Screen-space depth of the world origin; the mouse branch passes its z to
		// ScreenToWorldPoint so the cursor maps onto the plane at that depth.
		screenSpace = Camera.main.WorldToScreenPoint(new Vector3(0.0f,0.0f,0.0f));
		
		
		
		direction = 0;
		
		balls[0] = (GameObject) Instantiate(ball,new Vector3(this.transform.position.x,this.transform.position.y + .6F, 0), Quaternion.identity);
			
		powerUp = 0;
		
		innerSpeed = speed;
		innerLimit = limit - instanceOb.transform.localScale.x * .5F;
		oldSize = instanceOb.transform.localScale.x;
		newSize = oldSize + 2;
		allowShoot = false;
		
		SetupAnimations();
		
		// Starts the ball and lives watcher, which keeps running alongside Update.
		StartCoroutine(BallChecker());
		
		idleOffsetTime = Time.time;
	}
	
	/// <summary>
	/// Idle 1 and Walking loop while every other clip plays once. Boing goes on layer 1 so it
	/// blends over the base-layer walk or idle instead of replacing it. Every state whose name
	/// contains "Idle" gets idleAnimationSpeed. Stopping at the end leaves nothing playing until
	/// Update cross-fades.
	/// </summary>
	public virtual void SetupAnimations()
	{
		instanceOb.animation.wrapMode = WrapMode.Once;
		
		instanceOb.animation["Walking"].wrapMode = WrapMode.Loop;
		instanceOb.animation["Idle 1 (principal)"].wrapMode = WrapMode.Loop;
		
		instanceOb.animation["Boing"].layer = 1;
		
		foreach(AnimationState animItem in instanceOb.animation)
		{
			if(animItem.name.IndexOf("Idle") != -1)
			{
				animItem.speed = idleAnimationSpeed;
			}
		}
		
		instanceOb.animation["Boing"].speed = bounceAnimationSpeed;
		instanceOb.animation["Walking"].speed = walkAnimationSpeed;
		
		instanceOb.animation.Stop();
	}
	
	public virtual void Update () 
	{
		Vector3 blockAngles;
		Vector3 fungusAngles;
		Vector3 fungusPos;
		Vector3 playerPos;
		
		if(powerUp > 0)
		{
			// The size factor is applied here rather than in AddPowerup, one frame after pickup.
			if(sizeChange == 1)
			{
				sizeChange = 0;
				GUISettingss.ballSizeFactor = maxBallSize;
			}
			powerupTimer = Time.time - powerupOffsetTime;
			// Example: a pickup at t=100 with powerupTimeLimit 10 expires on the first frame after
			// t=110. Only the size factor is reset here; speed recovers in the next block.
			if(powerupTimer % 60 > powerupTimeLimit)
			{
				GUISettingss.ballSizeFactor = 1;
				powerUp = 0;
				allowShoot = false;
			}
		}
		// Example: from 0.5 with ballSpeedIncFactor 0.25, the speed factor takes 2 seconds to
		// reach 1 and is then clamped.
		if(speedChange == 2 && powerUp == 0)
		{
			// Rises by ballSpeedIncFactor a second. Speed only recovers once powerUp is back to 0.
			GUISettingss.ballSpeedFactor += Time.deltaTime * ballSpeedIncFactor;
			if(GUISettingss.ballSpeedFactor >= 1)
			{
				GUISettingss.ballSpeedFactor = 1;
				speedChange = 0;
			}
		}
		
		//actualizar la animacion de Boing
		if(isBounce)
		{
			// Cross-faded every frame while the dip runs, so Boing keeps its weight until the dip
			// finishes.
			instanceOb.animation.CrossFade("Boing");
			
			// The hat sinks at bounceSpeed to -(bounceLimit × ballSpeedFactor), is clamped there,
			// then rises back to its spawn height and is clamped again. The dip is shallower while
			// the speed power-up is active: factor 0.5 halves it.
			if(!isBounceReturn)
			{
				fungusPos = fungus.localPosition;
				fungusPos.y -= Time.deltaTime * bounceSpeed;
				fungus.localPosition = fungusPos;
				if(fungus.localPosition.y <= -(bounceLimit * GUISettingss.ballSpeedFactor))
				{
					isBounceReturn = true;
					fungusPos = fungus.localPosition;
					fungusPos.y = -(bounceLimit * GUISettingss.ballSpeedFactor);
					fungus.localPosition = fungusPos;
				}
			}
			else
			{
				fungusPos = fungus.localPosition;
				fungusPos.y += Time.deltaTime * bounceSpeed;
				fungus.localPosition = fungusPos;
				if(fungus.localPosition.y >= fungusOrigPos.y)
				{
					isBounceReturn = false;
					isBounce = false;
					fungusPos = fungus.localPosition;
					fungusPos.y = fungusOrigPos.y;
					fungus.localPosition = fungusPos;
				}
			}
		}
		
		//mover el player con el teclado
		if(!GUISettingss.mouseControl)
		{
			float x = transform.position.x;
			
			// The bound is tested against x before this frame's step; the clamp after the step
			// keeps the result inside.
			if(Input.GetKey("left") && x > (-innerLimit + leftOffset))
			{
				//rotar el player bloque
				direction = -1;
				blockAngles = instanceOb.transform.eulerAngles;
				blockAngles.y -= rotSpeed * Time.deltaTime;
				instanceOb.transform.eulerAngles = blockAngles;
				// Unity reports euler angles as 0–360, so a left turn shows up as 180–360. With
				// maxRotAngle 30, a reading of 320 gives -40 < -30 and is set back to -30.
				if(instanceOb.transform.eulerAngles.y - 360 < -maxRotAngle && instanceOb.transform.eulerAngles.y > 180)
				{
					blockAngles = instanceOb.transform.eulerAngles;
					blockAngles.y = -maxRotAngle;
					instanceOb.transform.eulerAngles = blockAngles;
				}
				
				//rotar el hongo
				fungusAngles = fungus.eulerAngles;
				// The hat tilts back (x decreasing) in both directions, clamped at -maxTiltAngle
				// by the same wrap-around test.
				fungusAngles.x -= tiltSpeed * Time.deltaTime;
				fungus.eulerAngles = fungusAngles;
				if(fungus.eulerAngles.x - 360 < -maxTiltAngle && fungus.eulerAngles.x > 180)
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x = -maxTiltAngle;
					fungus.eulerAngles = fungusAngles;
				}				
				
				movementTo = "back";
				instanceOb.animation.CrossFade("Walking");
				soundPlayer.PlayWalkSound(fastRunPitch);
			}
			else if(Input.GetKey("right") && x < (innerLimit + rightOffset))
			{
				//rotar el player bloque
				direction = 1;
				blockAngles = instanceOb.transform.eulerAngles;
				blockAngles.y += rotSpeed * Time.deltaTime;
				instanceOb.transform.eulerAngles = blockAngles;
				// A right turn stays in 0–180, so it is compared to maxRotAngle directly.
				if(instanceOb.transform.eulerAngles.y > maxRotAngle && instanceOb.transform.eulerAngles.y < 180)
				{
					blockAngles = instanceOb.transform.eulerAngles;
					blockAngles.y = maxRotAngle;
					instanceOb.transform.eulerAngles = blockAngles;
				}
				
				//rotar el hongo
				fungusAngles = fungus.eulerAngles;
				fungusAngles.x -= tiltSpeed * Time.deltaTime;
				fungus.eulerAngles = fungusAngles;
				if(fungus.eulerAngles.x - 360 < -maxTiltAngle && fungus.eulerAngles.x > 180)
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x = -maxTiltAngle;
					fungus.eulerAngles = fungusAngles;
				}
				instanceOb.animation.CrossFade("Walking");
				soundPlayer.PlayWalkSound(fastRunPitch);
				movementTo = "back";
			}
			else
			{
				direction = 0;
				if(!instanceOb.animation.IsPlaying("Idle 2") && !instanceOb.animation.IsPlaying("Idle 3") && !instanceOb.animation.IsPlaying("Idle 4"))
					instanceOb.animation.CrossFade("Idle 1 (principal)");
				
				idleTimer = Time.time - idleOffsetTime;
				// Every 3 seconds of standing still, Random.Range(3,5) picks an int, 3 or 4, so
				// Idle 2 is never started here.
				if(idleTimer % 60 > 3)
				{
					idleOffsetTime = Time.time;
					rdn = UnityEngine.Random.Range(3,5);
					instanceOb.animation.CrossFade("Idle " + rdn);
				}
				
				soundPlayer.StopSound();
				
				// A reading between 180 and 349 means the hat is still tilted back more than 11
				// degrees, so it eases forward and reports "forward". Within 11 degrees of zero it
				// snaps to 0. The remaining range, 11 to 180, leaves the hat as it is.
				if(fungus.eulerAngles.x < 349 && fungus.eulerAngles.x > 180)
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x += tiltSpeed * Time.deltaTime;
					fungus.eulerAngles = fungusAngles;
					movementTo = "forward";
				}
				else if(fungus.eulerAngles.x < 11 || ! (fungus.eulerAngles.x < 349))
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x = 0;
					fungus.eulerAngles = fungusAngles;
					movementTo = String.Empty;
				}
				else
				{
					movementTo = String.Empty;
				}
				
			}
			
			
			//desplazar el objeto
			x += direction * Time.deltaTime * speed;
			
			if(x > (innerLimit + rightOffset))
				x = innerLimit + rightOffset;
			if(x < (-innerLimit + leftOffset))
				x = (-innerLimit + leftOffset);
			
			playerPos = transform.position;
			playerPos.x = x;
			transform.position = playerPos;
			
			// Checked last, so jump overrides any movementTo set earlier this frame.
			if(Input.GetKeyDown("space"))
			{
				movementTo = "jump";
			}
		}
		//mover el player bloque con el mouse
		else
		{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
			float dif = mousePos.x - this.transform.position.x;
			
			// Gaps of 0.05 units or less count as no movement.
			if(Mathf.Abs(dif) > 0.05f)
			{
				// Lerp clamps its t to 0–1, so the step is the full speed × deltaTime once the gap
				// is 1 unit or more and scales down below that: gap 0.5, speed 8, dt 0.02 gives
				// 0.08.
				float difference = Mathf.Lerp(0,Time.deltaTime * speed,Mathf.Abs(dif));
				
				playerPos = this.transform.position;
				playerPos.x = this.transform.position.x + (difference * Mathf.Sign(dif));
				this.transform.position = playerPos;
				
				//ajustar el x
				if(this.transform.position.x > (innerLimit + rightOffset))
				{
					playerPos = this.transform.position;
					playerPos.x = innerLimit + rightOffset;
					this.transform.position = playerPos;
				}
				if(this.transform.position.x < (-innerLimit + leftOffset))
				{
					playerPos = this.transform.position;
					playerPos.x = (-innerLimit + leftOffset);
					this.transform.position = playerPos;
				}
				
				//si se toca un bode!=limite se cambia la animacion
				if(this.transform.position.x > (-innerLimit + leftOffset) && this.transform.position.x < (innerLimit + rightOffset))	
				{
					float speedSign = 0;
					if (dif > 0)
					{
						// The model faces either side depending on whether its y is above or below
						// 180. The walk clip's speed sign is flipped to match, so the feet can
						// play backwards. Its magnitude grows with the gap up to
						// walkAnimationSpeed at 1 unit.
						speedSign = instanceOb.transform.eulerAngles.y >= 180 ? -1.0f : 1.0f;
					}
					else
					{
						speedSign = instanceOb.transform.eulerAngles.y >= 180 ? 1.0f : -1.0f;
					}
					instanceOb.animation["Walking"].speed = Mathf.Lerp(0,walkAnimationSpeed,Mathf.Abs(dif)) * speedSign;
					instanceOb.animation.CrossFade("Walking");
					// Pitch runs from 1 at no gap to fastRunPitch at a gap of 1 or more.
					soundPlayer.PlayWalkSound(Mathf.Lerp(1,fastRunPitch,Mathf.Abs(dif)));
				}
				else
				{
					soundPlayer.StopSound();
				}
			}
			else
			{
				soundPlayer.StopSound();
			}
			
			//rotar el bloque
			if(dif < -0.05f && this.transform.position.x > (-innerLimit + leftOffset))
			{				
				if(Mathf.Abs(dif) > 1)
				{
					blockAngles = instanceOb.transform.eulerAngles;
					blockAngles.y -= rotSpeed * Time.deltaTime * 2;
					instanceOb.transform.eulerAngles = blockAngles;
					if(instanceOb.transform.eulerAngles.y - 360 < -maxRotAngle && instanceOb.transform.eulerAngles.y > 180)
					{
						blockAngles = instanceOb.transform.eulerAngles;
						blockAngles.y = -maxRotAngle;
						instanceOb.transform.eulerAngles = blockAngles;
					}
					
					//rotar el hongo
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x -= tiltSpeed * Time.deltaTime;
					fungus.eulerAngles = fungusAngles;
					if(fungus.eulerAngles.x - 360 < -maxTiltAngle && fungus.eulerAngles.x > 180)
					{
						fungusAngles = fungus.eulerAngles;
						fungusAngles.x = -maxTiltAngle;
						fungus.eulerAngles = fungusAngles;
					}	
					
					movementTo = "back";
				}				
			}
			else if(dif > .05F && this.transform.position.x < (innerLimit + rightOffset))
			{					
				if(Mathf.Abs(dif) > 1)
				{
					blockAngles = instanceOb.transform.eulerAngles;
					blockAngles.y += rotSpeed  * Time.deltaTime * 2;
					instanceOb.transform.eulerAngles = blockAngles;
					if(instanceOb.transform.eulerAngles.y > maxRotAngle && instanceOb.transform.eulerAngles.y < 180)
					{
						blockAngles = instanceOb.transform.eulerAngles;
						blockAngles.y = maxRotAngle;
						instanceOb.transform.eulerAngles = blockAngles;
					}
					
					//rotar el hongo
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x -= tiltSpeed * Time.deltaTime;
					fungus.eulerAngles = fungusAngles;
					if(fungus.eulerAngles.x - 360 < -maxTiltAngle && fungus.eulerAngles.x > 180)
					{
						fungusAngles = fungus.eulerAngles;
						fungusAngles.x = -maxTiltAngle;
						fungus.eulerAngles = fungusAngles;
					}
					
					movementTo = "back";
				}				
			
			}
			else
			{
				if(!instanceOb.animation.IsPlaying("Idle 2") && !instanceOb.animation.IsPlaying("Idle 3") && !instanceOb.animation.IsPlaying("Idle 4"))
					instanceOb.animation.CrossFade("Idle 1 (principal)");
				
				idleTimer = Time.time - idleOffsetTime;
				if(idleTimer % 60 > 3)
				{
					idleOffsetTime = Time.time;
					rdn = UnityEngine.Random.Range(3,5);
					instanceOb.animation.CrossFade("Idle " + rdn);
				}
				
				if(fungus.eulerAngles.x < 349 && fungus.eulerAngles.x > 180)
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x += tiltSpeed * Time.deltaTime;
					fungus.eulerAngles = fungusAngles;
					movementTo = "forward";
				}
				else if(fungus.eulerAngles.x < 11 || ! (fungus.eulerAngles.x < 349))
				{
					fungusAngles = fungus.eulerAngles;
					fungusAngles.x = 0;
					fungus.eulerAngles = fungusAngles;
					movementTo = String.Empty;
				}
				else
				{
					movementTo = String.Empty;
				}
			}
			
			//permitir el salto con el mouse
			if(Input.GetKeyDown(KeyCode.Mouse0))
			{
				movementTo = "jump";
			}
		}
		
		//mover el modelo del bloque a la posicion del bloque plataforma
		// Only x is synced; the model keeps the y and z it was spawned with (5 units below the
		// player).
		Vector3 blockPos = instanceOb.transform.position;
		blockPos.x = transform.position.x;
		instanceOb.transform.position = blockPos;
		
	}
	
	/// <summary>
	/// Destroys one "Ball(Clone)" every 2 seconds while more than one object is tagged Ball. Once a
	/// single ball is left, it clears every power-up flag and factor. It acts only when run as a
	/// coroutine.
	/// </summary>
	public virtual IEnumerator ResetToOneBall()
	{
		while(GameObject.FindGameObjectsWithTag("Ball").Length > 1)
		{
			Destroy(GameObject.Find("Ball(Clone)"));
			yield return new WaitForSeconds(2.0F);
		}
		
		GUISettingss.ballSpeedFactor = 1;
		GUISettingss.ballSizeFactor = 1;
		powerUp = 0;
		speedChange = 0;
		sizeChange = 0;
		
	}
	
	/// <summary>
	/// Polls every 1.5 seconds. When no "Ball(Clone)" exists, a life is spent first, so lives 1
	/// becomes 0 and the loop ends with no respawn. Otherwise a ball spawns at the player's x, y 0,
	/// z + 0.5, and any active power-up is cleared.
	/// </summary>
	public virtual IEnumerator BallChecker()
	{
		while(true)
		{
			if(GameObject.Find("Ball(Clone)") == null)
			{
				GUISettingss.lives --;
				if(GUISettingss.lives > 0)
				{
					// Sets the shared starting flag for the new ball.
					GUISettingss.isStarting = true;
					balls[0] = (GameObject) Instantiate(ball,new Vector3(this.transform.position.x,0,this.transform.position.z + .5F), Quaternion.identity);
					
					if(powerUp > 0)
					{
						GUISettingss.ballSpeedFactor = 1;
						GUISettingss.ballSizeFactor = 1;
						powerUp = 0;
						speedChange = 0;
						sizeChange = 0;
					}
				}
				else
				{
					break;
				}
			}
			yield return new WaitForSeconds(1.5F);
		}
	}
	
	/// <summary>
	/// A new pickup replaces the current type and restarts its timer. Type 2 halves ball speed at
	/// once; type 1 is applied on the next Update through sizeChange.
	/// </summary>
	public virtual void AddPowerup (int powerupType)
	{
		powerUp = powerupType;
		
		if(powerUp == 1)
		{
			sizeChange = 1;
		}
		else if(powerUp == 2)
		{
			GUISettingss.ballSpeedFactor = .5F;
			speedChange = 2;
		}
		
		powerupOffsetTime = Time.time;
	}
	
	/// <summary>
	/// Only arms the bounce; the hat movement itself runs in Update.
	/// </summary>
	public virtual void PlayBounce()
	{
		isBounce = true;
		instanceOb.animation.CrossFade("Boing");
	}
}
