/*
 * Applies a yaw and pitch handed in by another component as the camera's absolute rotation.
 */
using UnityEngine;

namespace ThirdPersonCamera{
	[RequireComponent(typeof(CameraController))]
	public class FreeForm : MonoBehaviour {
		public Vector2 mouseSensitivity = new Vector2( 1.5f, 1f );
		public Vector2 controllerSensitivity = new Vector2( 1f, 0.7f );
		public float maxAngle = 45;
		[HideInInspector]
		public float x;
		[HideInInspector]
		public float y;
		
		private CameraController cameraController;

		public void Start(){	
			cameraController = GetComponent<CameraController>();
			x = 0;
			y = 0;
		}
		
		/// <summary>
		/// The parameters shadow the x and y fields, which this method leaves untouched.
		/// </summary>
		public void UpdateCam (float x, float y)
		{
			Quaternion rot = Quaternion.Euler (y, x, 0);
			transform.rotation = rot;		
		}
		
	}
}
