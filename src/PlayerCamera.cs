using UnityEngine;

/// <summary>
/// Base for cameras that orbit followTarget. It holds per-mode offsets and the current state that
/// subclasses write. Rotation points are added in world space, unrotated.
/// </summary>
public abstract class PlayerCamera : MonoBehaviour {

	//Offsets normal mode
	public Vector3 cameraRotationPoint_normal;
	/// <summary>
	/// CalculateCameraPosition negates z, so positive z puts the camera behind. With no rotation,
	/// (0,0,3) gives 3 units along -z from the target.
	/// </summary>
	public Vector3 camera_PositionOffset_normal;

	//Offsets aiming mode
	public Vector3 cameraRotationPoint_aiming;
	public Vector3 camera_PositionOffset_aiming;

	//Offsets running mode
	public Vector3 cameraRotationPoint_running;
	public Vector3 camera_PositionOffset_running;
	
	//Camera speed
	public float speed_offsetChange = 15f;
	
	//FOV move settings
	public float defaultFOV;
	public float runningFOV;

	//Camera setup
	[HideInInspector]
	public float x;
	[HideInInspector]
	public float y;
	[HideInInspector]
	public Quaternion cRotation;
	[HideInInspector]
	public Vector3 cPosition;
	[HideInInspector]
	public Vector3 cameraRotationPoint_current;
	[HideInInspector]
	public Vector3 cameraPositionOffset_current;
	
	//Follow target bone
	public Transform followTarget;
	
	//Reticule settings
	private Texture2D reticule;
	public float reticuleSize = 15f;
	public bool canControl = true;

	void Awake () {
	}		

	//Method to Calculate On Screen Camera Position
	public Vector3 CalculateCameraPosition(Vector3 _rotPoint,Vector3 _posOffset, Quaternion _rotation)
	{
		//Position = Target position + rotation * offset + rotationPoint
		return followTarget.position + (_rotation * (new Vector3(_posOffset.x, _posOffset.y, -_posOffset.z))) + _rotPoint;
	}
}
