/*
 * Snaps the camera's position to the target every frame and eases its rotation toward the target's
 * pitch and yaw, with roll forced to zero. The view follows exactly but turns smoothly, at a rate
 * set by smooth.
 */
using System;
using UnityEngine;

[System.Serializable]
public class cameraControl : MonoBehaviour {
	public Transform mainCamera;
	public Transform target;
	public float smooth;

	public virtual void Update (){
		var posX = mainCamera.position;
		posX.x=target.position.x;
		mainCamera.position=posX;
		var posY = mainCamera.position;
		posY.y=target.position.y;
		mainCamera.position=posY;
		var posZ = mainCamera.position;
		posZ.z=target.position.z;
		mainCamera.position=posZ;
		mainCamera.rotation = Quaternion.Slerp (mainCamera.rotation, Quaternion.Euler (target.eulerAngles.x, target.eulerAngles.y, 0), Time.deltaTime * smooth);
	}

	public virtual void Main (){
		
	}
}
