/*
 * Breaks a power-up block. A frog block spawns its prefab 3 units below, heading straight down,
 * only while fewer than maxNumberOfBalls balls exist; any other block spawns the prefab in place.
 * The block then explodes and moves to y = -5000.
 */
using UnityEngine;

public class BlockPController : MonoBehaviour
{
	
	public GameObject powerup;
	public int score;
	public bool isFrog;

	public virtual void  Explode (){
		if( isFrog ){
			Vector3 powerPos = transform.position;
			powerPos.y -= 3;
			((Detonator)gameObject.GetComponent( typeof(Detonator) )).Explode();
			Vector3 pos = transform.position;
			pos.y = -5000;
			transform.position = pos;
			if ( GameObject.FindGameObjectsWithTag("Ball").Length < GUISettingss.maxNumberOfBalls ){
				GameObject b = Instantiate( powerup, powerPos , Quaternion.identity) as GameObject;
				((BallController) b.GetComponent ( typeof(BallController))).direction = new Vector3 ( 0,-1,0);
			}
		}
		else{
		Instantiate( powerup , transform.position, Quaternion.identity ) ;
		((Detonator)gameObject.GetComponent( typeof(Detonator) )).Explode();
		Vector3 pos = transform.position;
		pos.y = -5000;
		transform.position = pos;
		}
	}
}
