/*
 * Draws texture c across the whole screen. It is fully opaque once Main sets alpha to 1, and after
 * fadeOutStart seconds it fades at fadeSpeed per second, clamped at zero. Holding Escape quits the
 * application.
 */
using System;
using UnityEngine;

[System.Serializable]
public class title : MonoBehaviour {
	public Texture c;
	private float alpha;
	private float timer;
	public float fadeOutStart;
	public float fadeSpeed;

	public virtual void OnGUI (){
		timer += Time.deltaTime;
		if(timer > fadeOutStart) {
			if(alpha > 0) {
				alpha -= Time.deltaTime * fadeSpeed;
			}
		}
		if(alpha < 0) {
			alpha = 0;
		}
		var guiColor = GUI.color;
		guiColor.a=alpha;
		GUI.color = guiColor;
		GUI.depth = 0;
		GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), c);
		if(Input.GetKey ("escape")) {
			Application.Quit ();
		}
	}

	public virtual void Main (){
		alpha = 1f;
	}
}
