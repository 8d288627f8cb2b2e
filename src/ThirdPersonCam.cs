/*
 * Orbits the camera around the object tagged Player with the mouse, smoothing rotation and pulling
 * the camera in front of obstacles. LateUpdate adds scaled mouse deltas to yaw h and pitch v,
 * clamps them, slerps toward the target rotation, offsets from the target and then sphere-casts
 * for collisions.
 */
using UnityEngine;

public class ThirdPersonCam : MonoBehaviour {
	
	public float collisionOffset = 0.3f;
	public float distance = 2.5f;
	public Transform aimPoint;
	private Transform cameraTransform;
	public LayerMask collisionLayers;
	private float h;
	public float height = 1.75f;
	public float horizontalRotationSpeed = 250.0f;
	public bool invertPlayerAim;
	public float maxVerticalAngle =  60.0f;
	public float minVerticalAngle = -60.0f;
	private Vector3 newPosition;
	private Quaternion newRotation;
	public float offset = 0.65f;
	public float rotationDampening = 0.75f;
	public bool rotatePlayerWithCamera = true;
	public float verticalRotationSpeed = 150.0f;
	private float v;
	private Quaternion smoothRotation;
	
	
	public Transform viewTarget;
	
	
	private void CheckSphere()
	{
		RaycastHit hit;
		Vector3 start = viewTarget.position;
		
		start.x += offset;
		start.y += height;
		
		Vector3 direction = (newPosition - start).normalized;
		
		// The cast has radius 0.3 and always the full distance, from a point raised by height and
		// shifted by offset along world x; on a hit the camera sits collisionOffset out from the
		// surface along its normal.
		if (Physics.SphereCast (start, 0.3f, direction, out hit, distance, collisionLayers))
		{
			newPosition = hit.point + (hit.normal * collisionOffset);
		}
	}
	
	
	/// <summary>
	/// Wraps once by 360 before clamping, so 370 becomes 10 and then meets the min and max.
	/// </summary>
	private float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360)
		{
			angle += 360;
		}
		
		if (angle > 360)
		{
			angle -= 360;
		}
		
		return Mathf.Clamp(angle, min, max);
	}
	
	private void Initialize()
	{
		h = transform.eulerAngles.y;
		v = transform.eulerAngles.x;
		cameraTransform = transform;
		NullErrorCheck();
	}
	
	private void LateUpdate()
	{
		if (viewTarget != null)
		{
			h += Input.GetAxis("Mouse X") * (horizontalRotationSpeed * Time.deltaTime);
			v -= Input.GetAxis("Mouse Y") * (verticalRotationSpeed * Time.deltaTime);
			// Yaw past a full turn wraps back, so 365 becomes 5.
			h = ClampAngle(h, -360, 360);
			v = ClampAngle(v, minVerticalAngle, maxVerticalAngle);
			newRotation = Quaternion.Euler(v, h, 0.0f);
			// TimeSignature is a logistic curve; with rotationDampening 0.75 the speed is about
			// 133 and each frame covers about 15 percent of the way to the new rotation.
			smoothRotation = Quaternion.Slerp(smoothRotation, newRotation, TimeSignature((1 / rotationDampening) * 100));
			newPosition = viewTarget.position;
			newPosition += (smoothRotation * new Vector3(offset, height, -distance));
			CheckSphere();
			// Roll is stripped only after the position was computed from smoothRotation.
			smoothRotation.eulerAngles = new Vector3(smoothRotation.eulerAngles.x, smoothRotation.eulerAngles.y, 0);
			cameraTransform.position = newPosition;
			cameraTransform.rotation = smoothRotation;
		}
		else
		{
			// Until a Player-tagged object exists the camera stays put and searches for one each
			// frame.
			GameObject newViewTarget = GameObject.FindGameObjectWithTag("Player");
			if (newViewTarget)
			{
				viewTarget = newViewTarget.transform;
			}
		}
	}
	
	private void NullErrorCheck()
	{
	}
	
	private void Start()
	{
		Initialize();
	}
	
	private float TimeSignature(float speed)
	{
		return 1 / (1 + 80 * Mathf.Exp(-speed * .02f));
	}		
}
