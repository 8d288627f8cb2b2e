/*
 * Drives an orbiting third-person camera from the mouse in the editor and from touch pads on
 * devices, and offers screen-centre raycasts for aiming and throwing. Update reads the mouse and
 * adjusts pitch. LateUpdate turns the accumulated yaw and pitch into a rotation, blends the
 * offsets toward the aiming, running or normal set, and places the camera through the inherited
 * CalculateCameraPosition. The static helpers depend on layers being copied in Awake and
 * playerTransform being found in Start.
 */
using UnityEngine;

public class CameraController : PlayerCamera {
	private float mouseX;
	private float mouseY;

	private SmartCrosshair crossHair;

	public float mouseXSens = 1;
	public float mouseYSens = 1;
	public float aimMouseXSens = 5;
	public float aimMouseYSens = 5;
	public float V_LookAngle;
	public float V_LookAngleThreshold = 45;

	/// <summary>
	/// Set by EnableAim and DisbaleAim, but overwritten every frame by the right mouse button in
	/// the editor branch of HandleRotationMovement.
	/// </summary>
	bool _isAming = false;

	Vector2 aimVector;
	RaycastHit aimHit;
	public static Transform playerTransform;

	public float distFromCamSpot = 1;
	public LayerMask collisionLayers;
	public LayerMask bulletLayers;
	public LayerMask enemyLayer;
	/// <summary>
	/// Static copy of bulletLayers made in Awake so the static direction helpers can raycast
	/// without an instance.
	/// </summary>
	public static LayerMask layers;
	public float detectionRadius = 1;

	public MovementController _controller;

	Camera _cam;
		
	void Awake(){
		layers = bulletLayers;
	}

	void Start () {		
		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		crossHair = GetComponent<SmartCrosshair>();
		_cam = GetComponent<Camera>();

	}
	public void Update () {
		// Tells the crosshair each frame whether the centre ray meets the enemy layer within 70
		// units.
		crossHair.isAimingAtEnemy (aimingAtZombie ());
		//Check if we are in editor mode
		if (Application.isEditor) {
			mouseX = Input.GetAxis("Mouse X");
			mouseY = Input.GetAxis("Mouse Y");
			V_LookAngle -= mouseY * mouseYSens;
			// Pitch is held within plus or minus the threshold; with 45 a pitch of 50 becomes 45.
			V_LookAngle = Mathf.Clamp(V_LookAngle,-V_LookAngleThreshold,V_LookAngleThreshold);
		}
	}
			
	private void LateUpdate()
	{
		// Camera motion stops while time is paused or nearly so.
		if(Time.timeScale > 0.1f)
		{
			HandleRotationMovement ();
		}
	}

	public bool isAiming()
	{
		return _isAming;
	}

	public void EnableAim()
	{
		_isAming = true;
	}

	public void DisbaleAim()
	{
		_isAming = false;
	}

	public bool aimingAtZombie()
	{
		Ray ray = Camera.main.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f));
		if (Physics.Raycast (ray, 70f, enemyLayer)) {
			return true;
		}
		return false;
	}

	public static Vector3 getThrowDirection()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f));
		if (Physics.Raycast (ray, out hit, 70f,layers)) {
			Debug.DrawRay(ray.origin,ray.direction * 70f,Color.green);
			return ray.direction;
		}
		Debug.DrawRay(ray.origin,ray.direction * 70f,Color.red);
		return ray.direction;
	}

	public static Vector3 getAimDirection()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f));
		if (Physics.Raycast (ray, out hit, 70f,layers)) {
			Debug.DrawRay(ray.origin,ray.direction * 70f,Color.green);
			// Beyond 4 units the direction runs from the player's position to the hit point;
			// nearer hits, and misses within 70 units, return the camera ray's own direction.
			if(hit.distance > 4)
			{
				return (hit.point - playerTransform.position).normalized;
			}
			return ray.direction;
		}
		Debug.DrawRay(ray.origin,ray.direction * 70f,Color.red);
		return ray.direction;
	}

	private void HandleRotationMovement()
	{
		//Check If Camera controls enabled or not
		if(canControl)
		{
			//Check if we are in editor mode
			if(!Application.isEditor)
			{
				x += TouchControlsKit.TCKInput.GetAxis("TouchPad", "Horizontal") * mouseXSens;
				y -= TouchControlsKit.TCKInput.GetAxis("TouchPad", "Vertical") * mouseYSens;
				x += aimVector.x = TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Horizontal") * aimMouseXSens;
				y -= aimVector.y = TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Vertical") * aimMouseYSens;
				// On touch devices pitch comes from the accumulated y and is clamped, while yaw x
				// grows without bound.
				V_LookAngle = y;
				V_LookAngle = Mathf.Clamp(V_LookAngle,-V_LookAngleThreshold,V_LookAngleThreshold);
			}
			else
			{
				x += mouseX * mouseXSens;
				y -= mouseY * mouseYSens;
				if (Input.GetMouseButton (1)) {
					_isAming = true;
				} else {
					_isAming = false;
				}
			}
			// y is replaced by the clamped pitch so it cannot drift past the threshold.
			y = V_LookAngle;
		
			//Change offsets smoothly from aim normal and run positions
			cameraRotationPoint_current = Vector3.MoveTowards(cameraRotationPoint_current,_isAming ? cameraRotationPoint_aiming : isRunning() ? cameraRotationPoint_running : cameraRotationPoint_normal,Time.deltaTime * speed_offsetChange);
			// Like the rotation point above, this offset moves toward the aiming set first, else
			// running, else normal, by at most deltaTime times speed_offsetChange; with 15 and a
			// 0.02 s frame that is 0.3 units.
			cameraPositionOffset_current = Vector3.MoveTowards(cameraPositionOffset_current,_isAming ? camera_PositionOffset_aiming : isRunning() ? camera_PositionOffset_running : camera_PositionOffset_normal,Time.deltaTime * speed_offsetChange);

			//Change camera FOV based on running	
			_cam.fieldOfView = Mathf.Lerp(_cam.fieldOfView,isRunning () ? runningFOV : defaultFOV,Time.deltaTime * 5f);

			//Calculate camera rotation and position
			cRotation = Quaternion.Euler(y, x, 0); 
			// The result is followTarget's position plus the rotated offset with z negated plus
			// the rotation point, so a positive z offset puts the camera behind the target.
			cPosition = CalculateCameraPosition(cameraRotationPoint_current, cameraPositionOffset_current,cRotation);
			
			//Update camera rotation and position
			transform.position = cPosition; 
			transform.rotation = cRotation; 
		}	
	}

	bool isRunning()
	{
		// Running state is read from the assigned movement controller.
		return _controller.isRunning;
	}
}
