using System;
using UnityEngine;
using UnityScript.Lang;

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
		if(spawnTimer <= 0 && Extensions.get_length(enemies) < enemyMax) {
			// Random.Range with int arguments excludes the upper bound, so every spawn point can
			// be picked; an empty spawns array would fail here.
			GameObject newEnemy = Instantiate (enemy, spawns[UnityEngine.Random.Range (0, Extensions.get_length(spawns))].transform.position, Quaternion.identity) as GameObject;
			spawnTimer = spawnTime;
		} else {
			spawnTimer -= Time.deltaTime;
		}
	}

	public virtual void Main (){
		enemies = GameObject.FindGameObjectsWithTag ("enemy");
		spawns = GameObject.FindGameObjectsWithTag ("spawn");
	}
}
