/*
 * Replays the attached audio source every 158 seconds, forever, at GUISettingss.volumeBG, and
 * never starts when that volume is zero or less.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundMusicPlayer : MonoBehaviour 
{

	public virtual void Start () 
	{
        if (GUISettingss.volumeBG > 0)
            StartCoroutine(PlaySongs());
	}

	public virtual IEnumerator PlaySongs () 
	{
        audio.volume = GUISettingss.volumeBG;
        while (true)
        {    
            audio.Play();
           
            yield return new WaitForSeconds(158);
            yield return null;
        }

	}

}
