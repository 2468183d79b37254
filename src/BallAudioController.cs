/*
 * Plays the ball's sound effects through the object's one AudioSource. Each call sets volume from
 * GUISettingss.volumeFX and a pitch, then fires a one-shot clip. Volume and pitch live on the
 * shared source, so each clip takes the settings of the call that started it.
 */
using UnityEngine;

public class BallAudioController : MonoBehaviour
{
	public AudioClip[] croakSounds;
	public AudioClip[] powerUpSounds;
	public AudioClip[] powerDownSounds;
	public AudioClip[] powerUpReleaseSounds;

	public AudioClip bounceSound;
	public AudioClip breakSound;
	public AudioClip chompSound;
	public AudioClip jumpSound;



	// Update is called once per frame
	void Update () {
	
	}

	public virtual void  PlayCroak (){
		// The clip index is a random 0 to 999 value modulo the array length; for example, 737 with
		// 4 clips gives 1. Pitch is randomized so repeated croaks vary.
		int n = Random.Range (0,1000)%croakSounds.Length;
		float pitch = Random.Range (0.85f,1.5f);
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = pitch;
		audio.PlayOneShot(croakSounds[n]);
	}

	public virtual void  PlayBounce (){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( bounceSound );
	}
	public virtual void  PlayJump (){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( jumpSound );
	}
	public virtual void  PlayBreak (){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( breakSound );
	}
	public virtual void  PlayChomp (){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( chompSound );
	}

	/// <summary>
	/// index must be a valid slot of powerUpSounds. BallController passes 0 for size and release
	/// and 1 for speed.
	/// </summary>
	public virtual void  PlayPowerUp ( int index  ){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( powerUpSounds[index] );
	}

	/// <summary>
	/// powerUp is one-based: 1 and 2 map to release slots 0 and 1, and 3 or more play a croak
	/// instead.
	/// </summary>
	public virtual void  PlayPowerUpRelease ( int powerUp  ){
		if( powerUp < 3 ){
			audio.pitch = 1f;
			audio.volume = GUISettingss.volumeFX;
			audio.PlayOneShot( powerUpReleaseSounds[powerUp-1] );
		}
		else
			PlayCroak ();
	}

	public virtual void  PlayPowerDown ( int index  ){
		audio.volume = GUISettingss.volumeFX;
		audio.pitch = 1f;
		audio.PlayOneShot( powerDownSounds[index] );
	}
}
