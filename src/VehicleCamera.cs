using UnityEngine;

/// <summary>
/// Follows the player's car. switchCam picks one of three views (behind, high behind, bonnet) and
/// wraps to 0; while the back view button is held the camera looks backward.
/// </summary>
public class VehicleCamera : MonoBehaviour {

	public static int switchCam;
	public Transform target;
	private float[] distances = {6f, 10f, -0.5f};
	private float[] heights = {2.5f, 5f, 1.2f};

	void Update () {
		// Buttons only adds 1, so the view wraps here.
		if(switchCam > 2){
			switchCam = 0;
		}
		VehicleControl.swCam = switchCam;

		Vector3 forward = target.forward;
		if(VehicleControl.viewPressed){
			forward = -forward;
		}
		transform.position = target.position - forward * distances[switchCam] + Vector3.up * heights[switchCam];
		transform.LookAt(target.position + forward * 10f + Vector3.up);
	}
}
