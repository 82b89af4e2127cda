/*
 * Holds the selected weapon as static values that the weapon controls and HUD compare against.
 * Main copies currentWeaponShow into currentWeapon and sets the pistol id to 1 and the rifle id to
 * 2. Update is empty, so nothing in this class changes the selection after Main.
 */
using System;
using UnityEngine;

[System.Serializable]
public class weaponSwitch : MonoBehaviour {
	public int currentWeaponShow;
	[NonSerialized]
	public static int currentWeapon;
	[NonSerialized]
	public static int glock;
	[NonSerialized]
	public static int AKs74u;

	public virtual void Update (){
		
	}

	public virtual void Main (){
		currentWeapon = currentWeaponShow;
		glock = 1;
		AKs74u = 2;
	}
}
