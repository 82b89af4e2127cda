/*
 * Runs one enemy. It turns toward the player on the horizontal plane, walks at them by setting the
 * rigidbody's velocity, and plays an attack animation within 2 units, holding still while the
 * attack timer runs. Each frame it also casts a ray forward from every object tagged "bullets"; a
 * hit on this object within 0.25 units pushes it, removes 10 health and leaves a blood splat for 2
 * seconds. Main must run first to find the player and to record this object as the one destroyed
 * on death.
 */
using System;
using UnityEngine;

[System.Serializable]
public class fleshbeastAIwithattack : MonoBehaviour {
	public Transform Player;
	public Transform Player_target;
	public Transform RotateCube;
	public GameObject enemy_rigidbody;
	public Transform enemy_alive;
	public Vector3 direction = new Vector3();
	public float movefactor;
	public float rotatefactor;
	public int health;
	public GameObject enemy_dead;
	public float impact;
	public int attackTimer;
	public GameObject bloodSplat;
	public ParticleSystem vomit;

	public virtual void Update (){
		// Player_target copies the player's x and z but the height of the turning helper, so
		// LookAt gives a level yaw and the body never pitches up or down.
		var targetPosX = Player_target.position;
		targetPosX.x=Player.position.x;
		Player_target.position=targetPosX;
		var targetPosY = Player_target.position;
		targetPosY.y=RotateCube.position.y;
		Player_target.position=targetPosY;
		var targetPosZ = Player_target.position;
		targetPosZ.z=Player.position.z;
		Player_target.position=targetPosZ;
		RotateCube.LookAt (Player_target);
		enemy_alive.rotation = Quaternion.Slerp (enemy_alive.rotation, RotateCube.rotation, Time.deltaTime * rotatefactor);
		var distance = Vector3.Distance (enemy_alive.transform.position, Player.transform.position);
		// A timer of 200 blocks both a new attack and walking until it counts back down to 0; the
		// vomit effect starts once the timer drops below 150.
		if(distance <= 2 && attackTimer <= 0) {
			enemy_alive.animation.CrossFade ("Attack", 0.2f);
			enemy_alive.animation["Attack"].speed = 1f;
			attackTimer = 200;
		}
		if(attackTimer <= 0) {
			// Dividing by the distance scales the offset to length 1, so the walking speed is
			// movefactor at any range. Only x and z are set, so vertical velocity is left to
			// physics.
			direction = (Player_target.position - enemy_alive.position) / Vector3.Distance (Player_target.position, enemy_alive.position);
			var velocityX = enemy_rigidbody.rigidbody.velocity;
			velocityX.x=direction.x * movefactor;
			enemy_rigidbody.rigidbody.velocity=velocityX;
			var velocityZ = enemy_rigidbody.rigidbody.velocity;
			velocityZ.z=direction.z * movefactor;
			enemy_rigidbody.rigidbody.velocity=velocityZ;
			enemy_alive.animation.CrossFade ("Walk", 0.2f);
			enemy_alive.animation["Walk"].speed = 5f;
			vomit.Stop ();
		}
		GameObject[] projectiles = GameObject.FindGameObjectsWithTag ("bullets");
		RaycastHit hit;
		foreach(var bullet in projectiles)
		if(Physics.Raycast (bullet.transform.position, bullet.transform.forward, out hit)) {
			// Any bullet whose ray hits something within 0.25 units is removed, whether or not it
			// hit this enemy.
			if(hit.distance <= 0.25f) {
				if(hit.collider.gameObject == this.gameObject) {
					hit.rigidbody.AddForce (bullet.transform.forward * impact);
					health -= 10;
					var blood = Instantiate (bloodSplat, bullet.transform.position, Quaternion.identity) as GameObject;
					Destroy (blood, 2.0f);
				}
				Destroy (bullet);
			}
		}
		if(attackTimer > 0) {
			// The cast to int drops the fraction, so each frame takes one off the timer whatever
			// deltaTime is.
			attackTimer = (int)(attackTimer - Time.deltaTime);
			if(attackTimer < 150) vomit.Play ();
		}
		// Health has to go below zero, so an enemy starting at 100 needs eleven hits, not ten.
		if(health < 0) {
			Instantiate (enemy_dead, enemy_alive.transform.position, enemy_alive.transform.rotation);
			Destroy (enemy_rigidbody);
		}
	}

	public virtual void Main (){
		Player = GameObject.Find ("AmyRigidBody").transform;
		enemy_rigidbody = this.gameObject;
	}
}
