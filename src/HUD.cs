/*
 * Draws the ammo rows for the current weapon and, for the pistol, four crosshair images, reading
 * the static ammo counts and weaponSwitch.currentWeapon. Main converts the sizing fields from
 * fractions of the screen into pixels and caches the screen size. It must therefore run once
 * before OnGUI, and running it a second time would scale the fields again. The M key toggles the
 * cursor lock.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HUD : MonoBehaviour {
	public Texture ammo;
	public Texture crosshairSmall;
	public Texture crosshairBig;
	public Transform crosshairSmallLT;
	public Transform crosshairBigLT;
	public Transform crosshairSmallRT;
	public Transform crosshairBigRT;
	public Camera mainCamera;
	public bool mouseLock = false;
	private int sw;
	private int sh;
	/// <summary>
	/// Main multiplies bs, ss, Aw and As by the screen height and the crosshair widths by the
	/// screen width, so in the Inspector they are fractions. For example, Aw 0.01 on a
	/// 1080-pixel-high screen becomes a round 10.8 pixels wide.
	/// </summary>
	public float bs;
	public float ss;
	public float Aw;
	public float As;
	public float smallWidth;
	public float bigWidth;
	private Vector2 screenPos;

	public virtual void OnGUI (){
		if(weaponSwitch.currentWeapon == weaponSwitch.glock) {
			for (var i = 0; i < GlockControl.currentRightAmmo; i += 1) {
				// Each row is centred on a point, here 80% of the screen width, and starts half
				// the row's width (count times round plus gap) to the left. With sw 1000, 10
				// rounds and Aw+As of 12, the first round starts at 800 − 60 = 740.
				GUI.DrawTexture (new Rect(sw * 0.8f - GlockControl.currentRightAmmo * (Aw + As) * 0.5f + i * (Aw + As), sh - ss - bs * 0.5f, Aw, bs * 0.5f), ammo);
			}
			for (var i = 0; i < GlockControl.currentLeftAmmo; i += 1) {
				GUI.DrawTexture (new Rect(sw * 0.2f - GlockControl.currentLeftAmmo * (Aw + As) * 0.5f + i * (Aw + As), sh - ss - bs * 0.5f, Aw, bs * 0.5f), ammo);
			}
			screenPos = mainCamera.WorldToScreenPoint (crosshairSmallLT.position);
			// WorldToScreenPoint measures y from the bottom of the screen while GUI rects measure
			// from the top, hence sh − screenPos.y. Subtracting half the width centres each image
			// on its marker.
			GUI.DrawTexture (new Rect(screenPos.x - smallWidth * 0.5f, sh - screenPos.y - smallWidth * 0.5f, smallWidth, smallWidth), crosshairSmall);
			screenPos = mainCamera.WorldToScreenPoint (crosshairSmallRT.position);
			GUI.DrawTexture (new Rect(screenPos.x - smallWidth * 0.5f, sh - screenPos.y - smallWidth * 0.5f, smallWidth, smallWidth), crosshairSmall);
			screenPos = mainCamera.WorldToScreenPoint (crosshairBigLT.position);
			GUI.DrawTexture (new Rect(screenPos.x - bigWidth * 0.5f, sh - screenPos.y - bigWidth * 0.5f, bigWidth, bigWidth), crosshairBig);
			screenPos = mainCamera.WorldToScreenPoint (crosshairBigRT.position);
			GUI.DrawTexture (new Rect(screenPos.x - bigWidth * 0.5f, sh - screenPos.y - bigWidth * 0.5f, bigWidth, bigWidth), crosshairBig);
		}
		if(weaponSwitch.currentWeapon == weaponSwitch.AKs74u) {
			for (var i = 0; i < AKs74uControl.currentAmmo; i += 1) {
				GUI.DrawTexture (new Rect(sw * 0.8f - AKs74uControl.currentAmmo * (Aw + As) * 0.5f + i * (Aw + As), sh - ss - bs * 0.5f, Aw, bs * 0.5f), ammo);
			}
		}
		// mouseLock latches after one toggle and clears when the key is released, so each press
		// flips the cursor lock only once.
		if(Input.GetKeyDown (KeyCode.M) && !(mouseLock)) {
			if(Screen.lockCursor) {
				Screen.lockCursor = false;
			} else {
				Screen.lockCursor = true;
			}
			mouseLock = true;
		}
		if(Input.GetKeyUp (KeyCode.M)) {
			mouseLock = false;
		}
	}

	public virtual void Main (){
		Screen.lockCursor = true;
		sw = Screen.width;
		sh = Screen.height;
		bs = sh * bs;
		ss = sh * ss;
		Aw = sh * Aw;
		As = sh * As;
		smallWidth *= sw;
		bigWidth *= sw;
	}
}
