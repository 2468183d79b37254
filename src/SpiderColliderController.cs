/*
 * Resets the object's world rotation to identity every frame, so it never turns.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SpiderColliderController : MonoBehaviour {
	public virtual void Update() {
		transform.rotation = Quaternion.identity;
	}
	public virtual void Main() {}
}
