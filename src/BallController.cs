/*
 * Drives a bouncing frog ball. While GUISettingss.isStarting is set, it sits parked on the HONGO
 * platform. After that it flies straight, reflecting off walls, the platform and blocks, and it
 * ends the level when it touches the spider. A coroutine swaps the attached frog model through the
 * stages, and the GUISettingss size and speed factors trigger model swaps and power-up sounds.
 * Update and OnCollisionEnter share direction, isColliding and the stage counter.
 */
using UnityEngine;
using System.Collections;

public class BallController : MonoBehaviour
{
	public Vector3 direction;
	public GameObject[] stages;
	public GameObject bigOne;
	public GameObject endStage;
	public float speed;	
	public float SpeedIncPerLevel;
	public float rotSpeed;
	public float changeTime;
	
	/// <summary>
	/// This is true while OnCollisionEnter handles a hit. Update skips movement and bounds checks
	/// meanwhile, and overlapping hits are ignored.
	/// </summary>
	private bool isColliding;
	private float timer, offsetTime;
	private GameObject currFrog;
	private int currFrogN;
	private BallAudioController soundPlayer;
	private int powerUpChange;
	private bool isSizePowerup;
	private bool isSpeedPowerup;
	private float originSpeedFactor = 1f;
	private float originSizeFactor = 1f;
	private bool isEndStage;
	private float endLevelTimer;
	private float endLevelOffsetTime;
	private bool isRelased;
	private GameObject spider;
	Vector3 rotationVect;
	
	void  Start (){
		// The inspector speed is overwritten from the chosen difficulty; for example,
		// selectionLevel 2 gives 30 + 10 = 40.
		speed = 30 + GUISettingss.selectionLevel*5;
		isEndStage = false;
		isRelased = false;
		soundPlayer = (BallAudioController)GetComponent( typeof( BallAudioController ) );
		spider = GameObject.Find ("Spider(Clone)");
		offsetTime = Time.time;
		if( stages.Length > 0 ){
			currFrogN = 1;
			currFrog = (GameObject)Instantiate(stages[0],transform.position,transform.rotation);
			currFrog.transform.parent = transform;
			currFrog.transform.localPosition = new Vector3(0f,-1.8f,0f);
			Quaternion rot = currFrog.transform.localRotation;
			Vector3 euler = rot.eulerAngles;
			euler.y = 260;
			rot.eulerAngles = euler;
			currFrog.transform.localRotation = rot;

		}
		StartCoroutine ( changeFrog () );
	}

	/// <summary>
	/// Every changeTime seconds, advances to the next stage model unless the ball is still parked.
	/// It stops once currFrogN reaches stages.Length, which SwitchToEndStage forces by setting it
	/// to 100.
	/// </summary>
	public virtual IEnumerator changeFrog() {
		while (currFrogN < stages.Length) {
						if( !GUISettingss.isStarting){
							LoadFrog( stages[currFrogN] );
							currFrogN ++;
						}
						yield return new WaitForSeconds( changeTime ); 
				}

		yield return null;
	}

	public virtual void  LoadFrog ( GameObject nFrog  ){
		Destroy ( currFrog );
		currFrog = ( GameObject ) Instantiate( nFrog ,transform.position, transform.rotation );
		currFrog.transform.parent = transform;
		currFrog.transform.localPosition =  new Vector3 (0f,-1.8f,0f);
		Quaternion rot = currFrog.transform.localRotation;
		Vector3 euler = rot.eulerAngles;
		euler.y = 180;
		rot.eulerAngles = euler;
		currFrog.transform.localRotation = rot;
		
	}

	/// <summary>
	/// Marks the level won. It halts stage swaps, shows the GUI chomp at the ball's screen
	/// position, and attaches the enlarged end-stage model with a chomp sound.
	/// </summary>
	public virtual void  SwitchToEndStage (){
		currFrogN = 100;
		isEndStage = true;
		Destroy ( currFrog);
		Vector3 screenPos = Camera.main.WorldToScreenPoint( transform.position );
		GameGUI gui = (GameGUI)GameObject.Find("GUI").GetComponent ( typeof(GameGUI) );
		gui.SetChomp ( new Vector2( screenPos.x, screenPos.y ) );
		currFrog = ( GameObject) Instantiate ( endStage, transform.position, transform.rotation );
		soundPlayer.PlayChomp();
		currFrog.transform.parent = transform;
		currFrog.transform.localScale = new Vector3(2.2f,2.2f,2.2f);
		currFrog.transform.localPosition =  new Vector3 (0f,-1.8f,0f);
		Quaternion rot = currFrog.transform.localRotation;
		Vector3 euler = rot.eulerAngles;
		euler.y = 180;
		rot.eulerAngles = euler;
		currFrog.transform.localRotation = rot;

	}

	
	// Update is called once per frame
	void  Update (){
		if(!isColliding){
			if( GUISettingss.isStarting ){
				// A ball sent back to the start after advancing is reset to stage 0, with its
				// power-up flags cleared and a new changeFrog coroutine.
				if( currFrogN > 1 ){
					Destroy( currFrog );
					currFrogN = 1;
					isEndStage = false;
					isRelased = false;
					isSizePowerup = false;
					isSpeedPowerup = false;
					currFrog = (GameObject)Instantiate(stages[0],transform.position,transform.rotation);
					currFrog.transform.parent = transform;
					currFrog.transform.localScale = new Vector3(2.2f,2.2f,2.2f);
					currFrog.transform.localPosition = new Vector3(0f,-1.8f,0f);
					Quaternion rot = currFrog.transform.localRotation;
					Vector3 euler = rot.eulerAngles;
					euler.y = 260;
					rot.eulerAngles = euler;
					currFrog.transform.localRotation = rot;
					StartCoroutine( changeFrog() );
				}
				// While parked, the ball aims at the spider and sits on the platform at a fixed
				// local height, scaled to 2/3.
				direction = (spider.transform.position - transform.position).normalized;
				GameObject tarima = GameObject.Find ("HONGO");
				transform.parent = tarima.transform;
				transform.localPosition = new Vector3( 0, 5.65f, 0 );
				transform.rotation = tarima.transform.rotation;
				if( !isEndStage ){
					GUISettingss.ballSizeFactor = 200f/300f;
					transform.localScale = new Vector3(GUISettingss.ballSizeFactor,GUISettingss.ballSizeFactor,GUISettingss.ballSizeFactor);
				}
			}
			else{
				// The launch sound plays once on the first free frame, and the size is lifted from
				// the parked 2/3 back to at least 1.
				if( !isRelased ){
					isRelased = true;
					soundPlayer.PlayPowerUp(0);
				}
				if( GUISettingss.ballSizeFactor < 1 )
					GUISettingss.ballSizeFactor = 1;
				transform.parent = null;

				if( GUISettingss.ballSpeedFactor < 1 && !isSpeedPowerup ){
					isSpeedPowerup = true;
					soundPlayer.PlayPowerUp(1);
				}	
				// Each power-up flag turns on when its factor leaves 1 and off when it returns to
				// exactly 1, so each sound and model swap happens once per change.
				if( GUISettingss.ballSizeFactor > 1 && !isSizePowerup ){
					isSizePowerup = true;
					soundPlayer.PlayPowerUp(0);
					LoadFrog( bigOne );
				}
				if( GUISettingss.ballSpeedFactor == 1 && isSpeedPowerup ){
					isSpeedPowerup = false;
					soundPlayer.PlayPowerDown(1);
				}
				if( GUISettingss.ballSizeFactor == 1 && isSizePowerup ){
					isSizePowerup = false;
					LoadFrog( stages[stages.Length-1]);
					soundPlayer.PlayPowerDown(0);
				}
				if(!isEndStage){
					// The step is speed times the speed factor plus a per-level bonus. For
					// example, speed 30, factor 1, increment 0.1 and level 2 give 36 units per
					// second.
					transform.position += direction.normalized*Time.deltaTime*speed * ( GUISettingss.ballSpeedFactor + SpeedIncPerLevel * GUISettingss.level);
					Vector3 pos = transform.position;
					pos.z = 0;
					transform.position = pos;
					transform.Rotate( rotationVect*Time.deltaTime*rotSpeed  );
					transform.localScale = new Vector3(GUISettingss.ballSizeFactor,GUISettingss.ballSizeFactor,GUISettingss.ballSizeFactor);
				}
				else{
					Vector3 angles = transform.eulerAngles;
					angles.x = 0;
					transform.eulerAngles = angles;
					angles = transform.eulerAngles;
					angles.y = 0;
					transform.eulerAngles = angles;
					transform.Rotate( Vector3.forward*Time.deltaTime*rotSpeed );
					transform.localScale = new Vector3(1.8f,1.8f,1.8f);
					// After the 3 seconds, the offset becomes ten times the current time. The
					// difference goes negative, C#'s % keeps that sign, and PrepareNewLevel is not
					// started again every frame.
					endLevelTimer = Time.time - endLevelOffsetTime;
					if( endLevelTimer%60 > 3){ //We wait 3 seconds, so the player can see the frog eating the spider
						StartCoroutine( ((LevelController)GameObject.Find ("Manager").GetComponent(typeof(LevelController))).PrepareNewLevel() );
						endLevelOffsetTime = Time.time*10;
					}
				}
				direction.z = 0;
			}
			if( transform.position.y < - GUISettingss.verLimit || Mathf.Abs( transform.position.x ) > GUISettingss.horLimit )
				Destroy( gameObject );
		}
		// On a new level, the ball leaves any collision state, aims up-right and returns to size
		// 1.
		if( GUISettingss.isNewLevel ){
			isColliding = false;
			direction = new Vector3( .7f, .7f, 0 );
			GUISettingss.ballSizeFactor = 1;
		}
	}
	
	
	
	void  OnCollisionEnter ( Collision collision  ){
		// Bullets and power-up pickups never deflect the ball. Any other hit is handled once,
		// using only the first contact's normal.
		if( collision.gameObject.name.IndexOf ("Bullet") == -1 && collision.gameObject.name.IndexOf ("Powerup") == -1){
			if( !isColliding ) {
				isColliding = true;
				ContactPoint contact = collision.contacts[0];
				Vector3 normal = contact.normal;
				// Platform bounces count only at or above y = -19.5 and after release, and they
				// reflect only motion that runs against the normal.
				if( collision.gameObject.name.IndexOf ("HONGO") != -1 && contact.point.y >= -19.5f && !GUISettingss.isStarting ){
					if ( Mathf.Sign(normal.y) > 0 && Mathf.Sign(normal.y)!= Mathf.Sign(direction.y) ){
						direction = Vector3.Reflect(direction,normal);						
						direction.Normalize();
					}
					else
						if( Mathf.Sign( normal.y ) != Mathf.Sign( direction.y ) )
							direction = Vector3.Reflect ( direction, normal );

					// A downward result with |x| above 0.5 becomes a fixed upward path 60 degrees
					// above horizontal with x's sign kept; for example, (0.8, -0.6) becomes (0.5,
					// 0.866).
					if( Mathf.Abs( direction.x ) > .5f ){
						if( direction.y < 0 ){
							direction.y = .5f * Mathf.Sqrt(3);
							direction.x = .5f * Mathf.Sign( direction.x );
							direction.z = 0;
						}
					}
					((PlayerController)GameObject.Find ("Player").GetComponent( typeof(PlayerController) )).PlayBounce();
					soundPlayer.PlayCroak();
					direction.z = 0;
					transform.position += direction*2;

				}
				else if( collision.gameObject.name.IndexOf ("LeftWall") != -1 ){
					// Side walls clamp the ball to 3 units inside the wall's position and flip x
					// only while it still heads into the wall.
					if( transform.position.x < collision.gameObject.transform.position.x + 3 ){
						Vector3 pos = transform.position;
						pos.x = collision.gameObject.transform.position.x + 3;
						transform.position = pos;
					}
					if( direction.x < 0 ){
						direction.x = -direction.x;
						direction.z = 0;
					}
					soundPlayer.PlayBounce();
				}
				else if( collision.gameObject.name.IndexOf ("RightWall") != -1 ){
					if( transform.position.x > collision.gameObject.transform.position.x - 3 ){
						Vector3 pos = transform.position;
						pos.x = collision.gameObject.transform.position.x - 3;
						transform.position = pos;
					}
					if( direction.x > 0 ){
						direction.x = -direction.x;
						direction.z = 0;
						}
						soundPlayer.PlayBounce();
				}
				else if( collision.gameObject.name.IndexOf ("TopWall") != -1 ){
					if( transform.position.y > collision.gameObject.transform.position.y - 3 ){
						Vector3 pos = transform.position;
						pos.y = collision.gameObject.transform.position.y - 3;
						transform.position = pos;
					}
					direction.y = -direction.y;
					direction.z = 0;
					soundPlayer.PlayBounce();
				}
				else if(  collision.gameObject.name.IndexOf ("Ball")!=-1 ){
					soundPlayer.PlayBounce();
				}
				else if ( collision.gameObject.name.IndexOf ("Spider")!= -1){
					// An active spider ends the start phase, pulls the ball onto it, drops the
					// spider to y = -300, adds its score, deactivates it and starts the end timer.
					direction = new Vector3( 0,0,0 );
					if(( (EnemyController)GameObject.Find ("Spider(Clone)").GetComponent( typeof(EnemyController) ) ).isActive){
						if(GUISettingss.isStarting){
							GUISettingss.isStarting = false;
							isColliding = false;
						}
						transform.position = GameObject.Find("Spider(Clone)").transform.position;
						Vector3 spiderPos = GameObject.Find ("Spider(Clone)").transform.position;
						spiderPos.y = -300;
						GameObject.Find ("Spider(Clone)").transform.position = spiderPos;
						GUISettingss.score += ((EnemyController)GameObject.Find ("Spider(Clone)").GetComponent( typeof(EnemyController) )).score;

						((EnemyController)GameObject.Find ("Spider(Clone)").GetComponent( typeof(EnemyController) )).isActive = false;
						endLevelOffsetTime = Time.time;
					}
					SwitchToEndStage ();

					
				}
				else{
					// A single component is flipped when the normal is exactly axis-aligned and
					// opposes the motion. Otherwise the code falls back to a full reflection when
					// y opposes the normal.
					if( Mathf.Abs(normal.x) == 1 && Mathf.Sign( normal.x ) != Mathf.Sign( direction.x ) )
							direction.x = -direction.x;
					else{
						if( Mathf.Abs(normal.y) == 1 && Mathf.Sign(normal.y) != Mathf.Sign(direction.y) )
							direction.y = -direction.y;
						else
							if(Mathf.Sign( normal.y ) != Mathf.Sign( direction.y ) )
								direction = Vector3.Reflect ( direction, normal );
					}
					
					direction.z = 0;
					direction.Normalize();
					if( soundPlayer != null )
						soundPlayer.PlayCroak();
					if( collision.gameObject.name.IndexOf ("Block_") != -1 ){
						BlockController block = (BlockController)collision.gameObject.GetComponent( typeof(BlockController) );
						block.lives --; 
						GUISettingss.score += block.score;
						if( block.lives <= 0 )
							block.Explode();
						else
							block.ChangeColor();
						soundPlayer.PlayBreak();
					}
					else if ( collision.gameObject.name.IndexOf ("PBlock") != - 1){
						// Parses the character just after "PBlock", in a name that starts with it,
						// as the power-up number.
						string pow = collision.gameObject.name[6].ToString();
						BlockPController blockP = (BlockPController)collision.gameObject.GetComponent( typeof(BlockPController) );
						GUISettingss.score += blockP.score;
						blockP.Explode();
						soundPlayer.PlayBreak();
						soundPlayer.PlayPowerUpRelease( int.Parse( pow ) );
					}
				}
				// Keeps paths at least 30 degrees from horizontal by replacing shallower ones with
				// (±√3/2, ±0.5). Since Mathf.Sign(0) is 1, a flat (1, 0) becomes (0.866, 0.5).
				if( Mathf.Abs( direction.x ) > Mathf.Sqrt(3)/2 || Mathf.Abs( direction.y ) < 0.5f ){
					direction.x = Mathf.Sqrt(3)/2 * Mathf.Sign(direction.x);
					direction.y = 0.5f * Mathf.Sign( direction.y );
				}
				direction.z = 0;
				Vector3 ballPos = transform.position;
				ballPos.z = 0;
				transform.position = ballPos;
				rotationVect = new Vector3( Random.Range(-1f,1f),Random.Range(-1f,1f), Random.Range(-1f,1f) ).normalized;
				isColliding = false;
			}
		}
	}
}
