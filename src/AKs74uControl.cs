/*
 * Drives one automatic rifle. Each frame it shows or hides the rifle's meshes by comparing the
 * shared weaponSwitch.currentWeapon with weaponSwitch.AKs74u. While the rifle is selected and the
 * left mouse button is held, it spawns a bullet prefab at the muzzle with a flash, a sound, a
 * slider kick and hand recoil. A cooldown limits the fire rate, and a reload refills the static
 * ammo count either from the R key or when the gun is lowered below the hip object. Main must run
 * before Update so that ammo starts full and the hand's rest yaw is recorded for the recoil
 * return.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AKs74uControl : MonoBehaviour {
	public int maxAmmo;
	[NonSerialized]
	public static int currentAmmo;
	public float gunLag;
	private float currentGunLag;
	public GameObject gun;
	public GameObject gunBody;
	public GameObject magazine;
	public GameObject slider;
	public float sliderBack;
	public float sliderSpeed;
	public Transform leftHand;
	public Transform rightHand;
	public float handBack;
	public float handSpeed;
	private float rightHandOrigAngle;
	public ParticleSystem flash;
	public GameObject shootSound;
	public GameObject reloadSound;
	public GameObject bullet;
	public GameObject muzzle;
	public GameObject hip;

	public virtual void Update (){
		if(weaponSwitch.currentWeapon == weaponSwitch.AKs74u) {
			gunBody.renderer.enabled = true;
			magazine.renderer.enabled = true;
			slider.renderer.enabled = true;
		} else {
			gunBody.renderer.enabled = false;
			magazine.renderer.enabled = false;
			slider.renderer.enabled = false;
		}
		if(weaponSwitch.currentWeapon == weaponSwitch.AKs74u) {
			// GetMouseButton stays true for as long as the button is down, so the rifle is
			// full-auto and fires once each time the cooldown runs out. The cooldown is reset even
			// when the magazine is empty, so holding the trigger on empty still waits gunLag
			// between attempts.
			if(Input.GetMouseButton (0) && !(currentGunLag > 0)) {
				if(currentAmmo > 0) {
					Instantiate (bullet, muzzle.transform.position, muzzle.transform.rotation);
					flash.Play ();
					shootSound.audio.Play ();
					currentAmmo--;
					var kickPos = slider.transform.localPosition;
					kickPos.z=sliderBack;
					slider.transform.localPosition=kickPos;
					rightHand.Rotate (0f, -handBack, 0f);
				}
				currentGunLag = gunLag;
			}
			// Lowering the rifle below the hip reloads only when ammo is short, so the reload
			// sound does not replay every frame while the gun stays low; the R key reloads at any
			// count.
			if((gunBody.transform.position.y < hip.transform.position.y && currentAmmo < maxAmmo) || Input.GetKeyDown (KeyCode.R)) {
				currentAmmo = maxAmmo;
				reloadSound.audio.Play ();
			}
			var returnPos = slider.transform.localPosition;
			// Lerp with sliderSpeed * deltaTime closes a fraction of the remaining gap each frame.
			// For example, sliderSpeed 10 at 0.02 s closes 20%, so the slider eases back to z 0
			// instead of moving at a constant rate.
			returnPos.z=Mathf.Lerp (slider.transform.localPosition.z, 0, sliderSpeed * Time.deltaTime);
			slider.transform.localPosition=returnPos;
			// The right hand slerps back to the yaw captured in Main, undoing the recoil rotation.
			rightHand.localRotation = Quaternion.Slerp (rightHand.localRotation, Quaternion.Euler (0, rightHandOrigAngle, 0), handSpeed * Time.deltaTime);
			if(currentGunLag > 0) {
				// The cooldown counts down in seconds, so with gunLag 0.1 the rifle fires at most
				// about ten rounds per second.
				currentGunLag -= 1f * Time.deltaTime;
			}
		}
	}

	public virtual void Main (){
		currentAmmo = maxAmmo;
		rightHandOrigAngle = rightHand.transform.localEulerAngles.y;
	}
}
