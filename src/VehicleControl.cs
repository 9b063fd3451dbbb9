using UnityEngine;

/// <summary>
/// Traffic car: holds its cruising speed along its own forward in the lane it was spawned in, and
/// goes back to the pool once it is far behind the camera.
/// </summary>
public class VehicleControl : MonoBehaviour {

	public float cruiseSpeed = 20f;

	private float laneX;

	public void setPosition(float xPos) {
		laneX = transform.position.x;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = transform.forward * cruiseSpeed;
	}

	public void VehicleUpdateAI() {
		if (transform.position.z < CameraControl.currentZPos - 100f) {
			ObjectPooling.Despawn(gameObject);
			return;
		}
		transform.position = new Vector3(laneX, transform.position.y, transform.position.z);
		rigidbody.velocity = transform.forward * cruiseSpeed;
	}
}
