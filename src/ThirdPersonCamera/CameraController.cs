using UnityEngine;

namespace ThirdPersonCamera{
	/// <summary>
	/// Places the camera at the target, the Player when none is set, plus its rotation times desiredVector.
	/// </summary>
	public class CameraController : MonoBehaviour {
		public Transform target;
		[HideInInspector]
		public Vector3 desiredVector;

		void LateUpdate(){
			if (target == null) {
				GameObject player = GameObject.FindGameObjectWithTag ("Player");
				if (player == null) {
					return;
				}
				target = player.transform;
			}
			transform.position = target.position + transform.rotation * desiredVector;
		}
	}
}
