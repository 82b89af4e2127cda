/*
 * Moves a spawned bullet along its own forward axis at speed units per second and schedules its
 * destruction bulletLife seconds later. Main adds a random pitch and yaw of up to
 * bulletRandomAngle degrees to spread shots.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BulletBehavior : MonoBehaviour {
	public float speed;
	public float bulletRandomAngle;
	public float bulletLife;

	public virtual void Update (){
		transform.Translate (0, 0, speed * Time.deltaTime);
		Destroy (gameObject, bulletLife);
	}

	public virtual void Main (){
		transform.Rotate (UnityEngine.Random.Range (-bulletRandomAngle, bulletRandomAngle), UnityEngine.Random.Range (-bulletRandomAngle, bulletRandomAngle), 0);
	}
}
