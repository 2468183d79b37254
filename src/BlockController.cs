/*
 * Holds a block's remaining hits and score. ChangeColor picks LevelController's colour for the
 * remaining lives, and Explode fires a Detonator and moves the block to y = -5000.
 */
using UnityEngine;

public class BlockController : MonoBehaviour
{
	public int lives;
	public int score;
	public bool isIndestructible;


	public virtual void  ChangeColor (){
		((Renderer)gameObject.GetComponentInChildren(typeof(Renderer))).material.color = ((LevelController)GameObject.Find ("Manager").GetComponent( typeof(LevelController) )).colors[lives-1];
	}

	public virtual void  Explode (){
		((Detonator)gameObject.GetComponent( typeof(Detonator) )).Explode();
		Vector3 pos = transform.position;
		pos.y = -5000;
		transform.position = pos;
	}
}
