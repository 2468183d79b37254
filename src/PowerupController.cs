/*
 * Spins the pickup and drops it at 5 units per second, destroying it below -GUISettingss.verLimit.
 * Touching any collider whose name contains "HONGO" passes powerupType to the Player's
 * PlayerController.AddPowerup, then destroys the pickup.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerupController : MonoBehaviour 
{
	public int powerupType;

	public virtual void Update () 
	{					
		this.transform.Rotate(Vector3.right * Time.deltaTime * 500, Space.World);
		Vector3 pos = this.transform.position;
		pos.y -= Time.deltaTime * 5;
		this.transform.position = pos;
		if(this.transform.position.y < -GUISettingss.verLimit)
			GameObject.Destroy(this.gameObject);
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		if(other.gameObject.name.IndexOf("HONGO") != -1)
		{
			((PlayerController) GameObject.Find("Player").GetComponent(typeof(PlayerController))).AddPowerup(powerupType);
			GameObject.Destroy(this.gameObject);
		}
	}
}
