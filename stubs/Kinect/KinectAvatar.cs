// Stand-in for the Kinect sensor and the driver that poses the avatar from it, which these machines lack:
// each frame it poses the tracked joints from the host's axes "Body Yaw" and "Arm Pitch", in degrees.
using UnityEngine;

public class KinectAvatar : MonoBehaviour {
	public Transform bodyJoint;
	public Transform leftShoulder;
	public Transform rightShoulder;

	public virtual void Update (){
		bodyJoint.localEulerAngles = new Vector3 (0, Input.GetAxis ("Body Yaw"), 0);
		// The rig's arms lie along the shoulders' y axis: x at 90 holds them level ahead, at 180 straight down.
		leftShoulder.localEulerAngles = new Vector3 (90 + Input.GetAxis ("Arm Pitch"), 0, 0);
		rightShoulder.localEulerAngles = leftShoulder.localEulerAngles;
	}
}
