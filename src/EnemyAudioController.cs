/*
 * Plays an enemy's looping walk sound and its one-shot fall sound on one AudioSource; panLevel 1
 * makes that source fully positional.
 */
using UnityEngine;

public class EnemyAudioController : MonoBehaviour
{

	public AudioClip walkSound;
	public AudioClip fallSound;

	// Use this for initialization
	void Start () {
		audio.panLevel = 1;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public virtual void  PlayWalkSound ( float speed  ){
		// Restarts the loop only when it is stopped or when the speed, used as pitch, changes, so
		// repeated calls leave it running.
		if(!audio.isPlaying ||  audio.pitch != speed ){
			audio.Stop();
			audio.volume = GUISettingss.volumeFX;
			audio.pitch = speed;
			audio.loop = true;
			audio.clip = walkSound;
			audio.Play ();
		}
	}
	public virtual void  PlayFallSound (){
			audio.Stop();
			audio.pitch = 1;
			audio.loop = false;
			audio.clip = null;
			audio.volume = GUISettingss.volumeFX;
			audio.PlayOneShot ( fallSound );
	}
}
