/*
 * Handles a pistol that can be dual-wielded. The right mouse button fires the right gun, and when
 * dualWield is set the left button fires a left gun; each side has its own static ammo count,
 * cooldown, slider, hand recoil, flash and sounds. Visibility follows weaponSwitch.currentWeapon,
 * and the left gun also needs dualWield. Firing and reloading happen only while the pistol is
 * selected, but the slider return, hand return and cooldown countdown run every frame. Main must
 * run first to fill the magazines and record each hand's rest yaw.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GlockControl : MonoBehaviour {
	public bool dualWield;
	public int maxAmmo;
	[NonSerialized]
	public static int currentRightAmmo;
	[NonSerialized]
	public static int currentLeftAmmo;
	public float gunLag;
	private float leftGunLag;
	private float rightGunLag;
	public GameObject leftGun;
	public GameObject rightGun;
	public GameObject leftGrip;
	public GameObject rightGrip;
	public GameObject leftSlider;
	public GameObject rightSlider;
	public float sliderBack;
	public float sliderSpeed;
	public Transform leftHand;
	public Transform rightHand;
	public float handBack;
	public float handSpeed;
	private float leftHandOrigAngle;
	private float rightHandOrigAngle;
	public ParticleSystem flashLeft;
	public ParticleSystem flashRight;
	public GameObject shootLeftSound;
	public GameObject shootRightSound;
	public GameObject reloadLeft;
	public GameObject reloadRight;

	public GameObject bullet;
	public GameObject muzzleRight;
	public GameObject muzzleLeft;
	public GameObject hip;

	public virtual void Update (){
		if(weaponSwitch.currentWeapon == weaponSwitch.glock) {
			rightSlider.renderer.enabled = true;
			rightGrip.renderer.enabled = true;
		} else {
			rightSlider.renderer.enabled = false;
			rightGrip.renderer.enabled = false;
		}
		if(weaponSwitch.currentWeapon == weaponSwitch.glock && dualWield) {
			leftSlider.renderer.enabled = true;
			leftGrip.renderer.enabled = true;
		} else {
			leftSlider.renderer.enabled = false;
			leftGrip.renderer.enabled = false;
		}
		if(weaponSwitch.currentWeapon == weaponSwitch.glock) {
			// GetMouseButtonDown is true only on the frame the button goes down, so the pistol is
			// semi-automatic: one shot per click, and clicks that land inside the gunLag cooldown
			// are dropped.
			if(Input.GetMouseButtonDown (1) && !(rightGunLag > 0)) {
				if(currentRightAmmo > 0) {
					Instantiate (bullet, muzzleRight.transform.position, muzzleRight.transform.rotation);
					flashRight.Play ();
					shootRightSound.audio.Play ();
					currentRightAmmo--;
					var rightKickPos = rightSlider.transform.localPosition;
					rightKickPos.z=sliderBack;
					rightSlider.transform.localPosition=rightKickPos;
					// The right hand turns by -handBack and the left hand by +handBack, so the two
					// hands recoil in opposite directions.
					rightHand.Rotate (0f, -handBack, 0f);
				}
				rightGunLag = gunLag;
			}
			// Each side checks the R key on its own, so one press reloads both guns in the same
			// frame. The hip test is made per gun, so lowering only one gun reloads only that one.
			if((rightGun.transform.position.y < hip.transform.position.y && currentRightAmmo < maxAmmo) || Input.GetKeyDown (KeyCode.R)) {
				currentRightAmmo = maxAmmo;
				reloadRight.audio.Play ();
			}
			if(dualWield) {
				if(Input.GetMouseButtonDown (0) && !(leftGunLag > 0)) {
					if(currentLeftAmmo > 0) {
						Instantiate (bullet, muzzleLeft.transform.position, muzzleLeft.transform.rotation);
						flashLeft.Play ();
						shootLeftSound.audio.Play ();
						currentLeftAmmo--;
						var leftKickPos = leftSlider.transform.localPosition;
						leftKickPos.z=sliderBack;
						leftSlider.transform.localPosition=leftKickPos;
						leftHand.Rotate (0f, handBack, 0f);
					}
					leftGunLag = gunLag;
				}
				if((leftGun.transform.position.y < hip.transform.position.y && currentLeftAmmo < maxAmmo) || Input.GetKeyDown (KeyCode.R)) {
					currentLeftAmmo = maxAmmo;
					reloadLeft.audio.Play ();
				}
			}
		}
		// These return steps sit outside the weapon check, so a kicked slider or a turned hand
		// still settles back after the player switches weapons.
		var rightReturnPos = rightSlider.transform.localPosition;
		rightReturnPos.z=Mathf.Lerp (rightSlider.transform.localPosition.z, 0, sliderSpeed * Time.deltaTime);
		rightSlider.transform.localPosition=rightReturnPos;
		var leftReturnPos = leftSlider.transform.localPosition;
		leftReturnPos.z=Mathf.Lerp (leftSlider.transform.localPosition.z, 0, sliderSpeed * Time.deltaTime);
		leftSlider.transform.localPosition=leftReturnPos;
		rightHand.localRotation = Quaternion.Slerp (rightHand.localRotation, Quaternion.Euler (0, rightHandOrigAngle, 0), handSpeed * Time.deltaTime);
		leftHand.localRotation = Quaternion.Slerp (leftHand.localRotation, Quaternion.Euler (0, leftHandOrigAngle, 0), handSpeed * Time.deltaTime);
		// Each cooldown drains one second per second; for example, gunLag 0.25 blocks that side
		// for a quarter second after a click.
		if(leftGunLag > 0) {
			leftGunLag -= 1f * Time.deltaTime;
		}
		if(rightGunLag > 0) {
			rightGunLag -= 1f * Time.deltaTime;
		}
	}

	public virtual void Main (){
		currentRightAmmo = maxAmmo;
		if(dualWield) currentLeftAmmo = maxAmmo;
		leftHandOrigAngle = leftHand.transform.localEulerAngles.y;
		rightHandOrigAngle = rightHand.transform.localEulerAngles.y;
	}
}
