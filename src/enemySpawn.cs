/*
 * Keeps the scene stocked with enemies. Each frame it counts the objects tagged "enemy", and when
 * the timer has reached zero and fewer than enemyMax exist, it spawns one at a random object
 * tagged "spawn". Main fills the spawn list, which needs at least one entry.
 */
using System;
using UnityEngine;

[System.Serializable]
public class enemySpawn : MonoBehaviour {
	public GameObject enemy;
	public int enemyMax;
	public GameObject[] enemies;
	public GameObject[] spawns;
	public float spawnTimer;
	public float spawnTime;

	public virtual void Update (){
		enemies = GameObject.FindGameObjectsWithTag ("enemy");
		if(spawnTimer <= 0 && enemies.Length < enemyMax) {
			Instantiate (enemy, spawns[UnityEngine.Random.Range (0, spawns.Length)].transform.position, Quaternion.identity);
			spawnTimer = spawnTime;
		} else {
			// The timer counts down only on frames with no spawn, so consecutive spawns are at
			// least spawnTime apart.
			spawnTimer -= Time.deltaTime;
		}
	}

	public virtual void Main (){
		enemies = GameObject.FindGameObjectsWithTag ("enemy");
		spawns = GameObject.FindGameObjectsWithTag ("spawn");
	}
}
