/*
 * Moves and turns the player. WASD pushes a helper cube one unit away from the player collider in
 * a local direction, and the rigidbody's horizontal velocity eases toward that offset times
 * moveFactor and forceFactor. Mouse X turns the player left and right; without useKinect, mouse Y
 * tilts a second rotator. With useKinect, the tracked joint turns the player when it leans past
 * maxRotOffset, and each wrist is aimed from its clavicle. A sound on the collider loops while any
 * move key is held.
 */
using System;
using UnityEngine;

[System.Serializable]
public class playerControl : MonoBehaviour {
	public bool useKinect = false;
	public GameObject kinectManager;
	public GameObject playerRigidBody;
	public GameObject playerKinectCollider;
	public Transform playerRotateLocator;
	public Transform playerRotateJoint;
	public Transform playerRotator;
	public Transform horizontalRotator;
	public Transform moveCube;
	public Transform leftShoulder;
	public Transform rightShoulder;
	public Transform rightWrist;
	public Transform leftWrist;
	public Transform rightClavicle;
	public Transform leftClavicle;
	private Vector3 rightVec = new Vector3();
	private Vector3 leftVec = new Vector3();
	public float maxRotOffset;
	public float rotOffset;
	public float maxPosOffset;
	private Vector3 moveDirection = new Vector3();
	public float posOffset;
	public float forceFactor;
	public float torqueFactor;
	public float moveFactor;
	public float accFactor;

	public virtual void Start (){
		if(useKinect == false) {
			leftShoulder.localEulerAngles = new Vector3 (270f, 170.2739f, 0);
			rightShoulder.localEulerAngles = new Vector3 (90f, 14.50176f, 0);
		}
	}

	public virtual void Update (){
		if(useKinect) {
			// The locator copies the joint's pose and then steps 5 units along its own forward
			// axis. Its local x then measures how far that point swings to the side, so a small
			// lean gives an offset large enough to compare with maxRotOffset.
			playerRotateLocator.position = playerRotateJoint.position;
			playerRotateLocator.rotation = playerRotateJoint.rotation;
			playerRotateLocator.Translate (0, 0, 5);
			rotOffset = playerRotateLocator.localPosition.x;
			// While past the threshold the player turns a fixed torqueFactor degrees per frame,
			// not scaled by deltaTime or by how far past the threshold the lean is.
			if(rotOffset > maxRotOffset)
			playerRotator.transform.Rotate (0, torqueFactor, 0);
			if(rotOffset < -maxRotOffset)
			playerRotator.transform.Rotate (0, -torqueFactor, 0);
			rightVec = rightWrist.position - rightClavicle.position;
			leftVec = leftWrist.position - leftClavicle.position;
			rightWrist.rotation = Quaternion.LookRotation (rightVec);
			leftWrist.rotation = Quaternion.LookRotation (leftVec);
		}
		// The cube is reset to the collider's pose every frame, so the offset worked out below
		// reflects only the keys held this frame.
		moveCube.position = playerKinectCollider.transform.position;
		moveCube.rotation = playerKinectCollider.transform.rotation;
		// Translations are in the cube's local frame, and W moves it toward local −z. Straight
		// moves need the keys of the other axis to be released.
		if(Input.GetKey (KeyCode.W) && (!(Input.GetKey (KeyCode.A)) && !(Input.GetKey (KeyCode.D))))
		moveCube.Translate (0, 0, -1);
		if(Input.GetKey (KeyCode.S) && (!(Input.GetKey (KeyCode.A)) && !(Input.GetKey (KeyCode.D))))
		moveCube.Translate (0, 0, 1);
		if(Input.GetKey (KeyCode.A) && (!(Input.GetKey (KeyCode.W)) && !(Input.GetKey (KeyCode.S))))
		moveCube.Translate (1, 0, 0);
		if(Input.GetKey (KeyCode.D) && (!(Input.GetKey (KeyCode.W)) && !(Input.GetKey (KeyCode.S))))
		moveCube.Translate (-1, 0, 0);
		// Using 1/√2 ≈ 0.707 on each axis keeps a diagonal step at length 1, so diagonal moves are
		// no faster than straight ones.
		if(Input.GetKey (KeyCode.W) && (Input.GetKey (KeyCode.A) && !(Input.GetKey (KeyCode.D))))
		moveCube.Translate (1 / Mathf.Sqrt (2), 0, -1 / Mathf.Sqrt (2));
		if(Input.GetKey (KeyCode.W) && Input.GetKey (KeyCode.D))
		moveCube.Translate (-1 / Mathf.Sqrt (2), 0, -1 / Mathf.Sqrt (2));
		if(Input.GetKey (KeyCode.S) && (Input.GetKey (KeyCode.A) && !(Input.GetKey (KeyCode.D))))
		moveCube.Translate (1 / Mathf.Sqrt (2), 0, 1 / Mathf.Sqrt (2));
		if(Input.GetKey (KeyCode.S) && Input.GetKey (KeyCode.D))
		moveCube.Translate (-1 / Mathf.Sqrt (2), 0, 1 / Mathf.Sqrt (2));
		// Collider minus cube reverses the cube's offset: W puts the cube at local −z, so the
		// velocity target points along the collider's +z. The lerp with accFactor * deltaTime then
		// eases the velocity toward that target instead of setting it at once.
		moveDirection = moveFactor * (playerKinectCollider.transform.position - moveCube.position);
		var velocityX = playerRigidBody.rigidbody.velocity;
		velocityX.x=Mathf.Lerp (playerRigidBody.rigidbody.velocity.x, moveDirection.x * forceFactor, accFactor * Time.deltaTime);
		playerRigidBody.rigidbody.velocity=velocityX;
		var velocityZ = playerRigidBody.rigidbody.velocity;
		velocityZ.z=Mathf.Lerp (playerRigidBody.rigidbody.velocity.z, moveDirection.z * forceFactor, accFactor * Time.deltaTime);
		playerRigidBody.rigidbody.velocity=velocityZ;
		if(Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.D)) {
			// Checking isPlaying stops the sound from restarting every frame while a key is held.
			if(!(playerKinectCollider.audio.isPlaying)) {
				playerKinectCollider.audio.Play ();
			}
		} else {
			playerKinectCollider.audio.Stop ();
		}
		playerRotator.transform.Rotate (0, torqueFactor * Input.GetAxis ("Mouse X"), 0);
		if(useKinect == false)
		horizontalRotator.transform.Rotate (0, 0, 0.5f * torqueFactor * Input.GetAxis ("Mouse Y"));
	}

	public virtual void Main (){
		
	}
}
