using UnityEngine;

/// <summary>
/// The gnome's walk sound: the enemy's looping walk sound with a pitch, which stops when the gnome
/// stands still.
/// </summary>
public class GnomeAudioController : EnemyAudioController
{
	public virtual void StopSound (){
		audio.Stop();
	}
}
