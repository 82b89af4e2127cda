/*
 * After 2.5 seconds, spawns prefab b at this object's position with its x rotation set to −90,
 * destroys that copy 5 seconds later and destroys this object. The splatted flag limits this to
 * one spawn.
 */
using System;
using UnityEngine;

[System.Serializable]
public class superSplat : MonoBehaviour {
	public GameObject b;
	public float timer;
	private bool splatted;

	public virtual void Update (){
		timer += Time.deltaTime;
		if(timer > 2.5f) {
			if(splatted == false) {
				var splat = Instantiate (b, transform.position, Quaternion.identity) as GameObject;
				var splatAngles = splat.transform.eulerAngles;
				splatAngles.x=-90;
				splat.transform.eulerAngles=splatAngles;
				Destroy (splat, 5.0f);
				Destroy (gameObject);
				splatted = true;
			}
		}
	}

	public virtual void Main (){
		splatted = false;
	}
}
