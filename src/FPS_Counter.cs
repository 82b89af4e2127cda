/*
 * Shows a frames-per-second figure in the top-right corner. It averages timeScale divided by
 * deltaTime over each updateInterval window and updates the label only when the window ends, then
 * resets the sums.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FPS_Counter : MonoBehaviour {
	public float updateInterval = 0.5f;
	private float accum = 0f;
	private int frames = 0;
	private float timeleft = 0f;
	private string showthis;

	public virtual void Start (){
		timeleft = updateInterval;
	}

	public virtual void OnGUI (){
		timeleft -= Time.deltaTime;
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		GUI.Label (new Rect (Screen.width - 100, 0f, 100f, 100f), showthis);
		if(timeleft <= 0) {
			showthis = (accum / frames).ToString ("f2");
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}

	public virtual void Main (){
		
	}
}
