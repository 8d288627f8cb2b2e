/*
 * Turns mouse or touch-pad input into yaw and pitch for a ThirdPersonCamera rig, adds a brief kick
 * when shooting and switches colour lookup textures. Each LateUpdate, unless time is nearly
 * stopped or control is disabled, HandleRotationMovement scales input by per-axis sensitivities
 * and SceneHelper's camSensitivity, clamps pitch, picks the aiming, running or normal offset for
 * the CameraController and hands yaw and pitch to FreeForm. Aim and run states are set from
 * outside, except that in the editor the right mouse button decides aiming.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using ThirdPersonCamera;
using Colorful;

public enum TabEnum { First, Second, Third, Four }

public class CameraManager : MonoBehaviour {

	//Decide And set the Position Offset here
	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public Vector3 Offset_normal;

	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public Vector3 Offset_aiming;

	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public Vector3 Offset_running;

	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public float offsetChangeSpeed;

	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public float kickOffset;

	//Has A Tab Attribute as First
	[AdvancedInspector.Tab(TabEnum.First)]
	public float kick;



	//Has A Tab Attribute as Second
	[AdvancedInspector.Tab(TabEnum.Second)]
	public Vector2 mouseSensitivity;		
	
	//Has A Tab Attribute as Second
	[AdvancedInspector.Tab(TabEnum.Second)]
	public Vector2 aimSensitivity;

	//Has A Tab Attribute as Second
	[AdvancedInspector.Tab(TabEnum.Second)]
	public Vector2 touchSensitivity;

	//Has A Tab Attribute as Second
	[AdvancedInspector.Tab(TabEnum.Second)]
	public Vector2 touchAimSensitivity;

	/// <summary>
	/// Accumulated yaw in degrees; it is never clamped or wrapped.
	/// </summary>
	private float x;

	private float y = 0;
	private float mouseX;
	private float mouseY;

	/// <summary>
	/// Clamped pitch, read by CharacterAnimator through getVerticalAngle to bend the spine.
	/// </summary>
	private float V_LookAngle;
	public float V_LookAngleThreshold = 45;

	private ThirdPersonCamera.FreeForm _freeForm;
	private ThirdPersonCamera.CameraController camController;

	//Has A Tab Attribute as Third
	[AdvancedInspector.Tab(TabEnum.Third)]
	public Texture2D aTex;	//Has A Tab Attribute as Third
	[AdvancedInspector.Tab(TabEnum.Third)]
	public Texture2D bTex;	//Has A Tab Attribute as Third
	[AdvancedInspector.Tab(TabEnum.Third)]
	public Texture2D cTex;
	/// <summary>
	/// Indexed by setEffect; index 0 is taken as the disabled case, so a texture in that slot is
	/// not applied.
	/// </summary>
	[AdvancedInspector.Tab(TabEnum.Third)]
	public List<Texture2D> allTex;	

	bool canControl = true;
	bool _isAming = false;
	bool _isRunning = false;
	private LookupFilter3D _effect;

	private void Awake()
	{
		_freeForm = GetComponent<ThirdPersonCamera.FreeForm>();
		camController = GetComponent<ThirdPersonCamera.CameraController>();
		_effect = GetComponent<LookupFilter3D>();
	}

	void LateUpdate () {
		//Rotate Camera
		if(Time.timeScale > 0.1f)
		{
			HandleRotationMovement ();
		}
	}

	public void Shoot()
	{
		// kick acts on every frame while it is non-zero, about 0.05 s before slowKick clears it; a
		// second Shoot in that time starts another coroutine alongside the first.
		kick = kickOffset;
		StartCoroutine ("slowKick");
	}

	IEnumerator slowKick()
	{
		yield return new WaitForSeconds (0.05f);
		kick = 0;
	}

	/// <summary>
	/// Also switches the four touch axes, so disabling stops both camera motion and pad input.
	/// </summary>
	public void EnableCameraController(bool val)
	{
		canControl = val;

		TouchControlsKit.TCKInput.SetAxisEnable("TouchPad", "Horizontal" , val);
		TouchControlsKit.TCKInput.SetAxisEnable("TouchPad", "Vertical" , val);
		TouchControlsKit.TCKInput.SetAxisEnable("Shoot Pad", "Horizontal" , val);
		TouchControlsKit.TCKInput.SetAxisEnable("Shoot Pad", "Vertical" , val);
	}

	public void EnableAim()
	{
		_isAming = true;
	}

	public void DisbaleAim()
	{
		_isAming = false;
	}

	public float getVerticalAngle()
	{
		return V_LookAngle;
	}	
	
	public bool isAiming()
	{
		return _isAming;
	}	

	public void startRun()
	{
		_isRunning = true;
	}

	public void endRun()
	{
		_isRunning = false;
	}

	/// <summary>
	/// 0 turns the lookup filter off; any other i enables it with allTex[i], so i must be below the
	/// list's count.
	/// </summary>
	public void setEffect(int i)
	{
		if(i == 0)
		{
			_effect.enabled = false;
			_effect.LookupTexture = null;			
		}
		else
		{
			_effect.enabled = true;
			_effect.LookupTexture = allTex[i];
		}
	}

	private void HandleRotationMovement()
	{
		if (!canControl) {
			return;
		}
		if(!Application.isEditor)
		{
			x += TouchControlsKit.TCKInput.GetAxis("TouchPad", "Horizontal") * touchSensitivity.x * SceneHelper.GetInstance ().camSensitivity;
			y -= TouchControlsKit.TCKInput.GetAxis("TouchPad", "Vertical") * touchSensitivity.y * SceneHelper.GetInstance ().camSensitivity;
			x += TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Horizontal") * touchAimSensitivity.x * SceneHelper.GetInstance ().camSensitivity;
			y -= TouchControlsKit.TCKInput.GetAxis("Shoot Pad", "Vertical") * touchAimSensitivity.y * SceneHelper.GetInstance ().camSensitivity;
			// Lowering y lowers the Euler pitch, which tilts the view upward.
			y -= kick;
			V_LookAngle = y;
			V_LookAngle = Mathf.Clamp(V_LookAngle,-V_LookAngleThreshold,V_LookAngleThreshold);
		}
		else
		{
			mouseX = Input.GetAxis("Mouse X") * SceneHelper.GetInstance ().camSensitivity;
			mouseY = Input.GetAxis("Mouse Y") * SceneHelper.GetInstance ().camSensitivity;
			// Here the kick is folded into the mouse delta: with kickOffset 2 and
			// mouseSensitivity.y 1, pitch drops by 2 degrees each frame while kick lasts.
			mouseY += kick;
			V_LookAngle -= mouseY * mouseSensitivity.y;
			V_LookAngle = Mathf.Clamp(V_LookAngle,-V_LookAngleThreshold,V_LookAngleThreshold);

			x += mouseX * mouseSensitivity.x;
			// This change to y is discarded when y is set from V_LookAngle below.
			y -= mouseY * mouseSensitivity.y;
			if (Input.GetMouseButton (1)) {
				_isAming = true;
			} else {
				_isAming = false;
			}
		}
		y = V_LookAngle;

		// Aiming wins over running, and running over the normal offset.
		camController.desiredVector = _isAming ? Offset_aiming : isRunning () ? Offset_running : Offset_normal;

		// FreeForm applies the angles as an absolute rotation.
		_freeForm.UpdateCam(x,y);
	}

	bool isRunning()
	{
		return _isRunning;
	}

}
