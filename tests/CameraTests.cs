using Colorful;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CameraTests : GameTest {
    static Transform Cam { get { return Camera.main.transform; } }
    static CameraManager Manager { get { return Camera.main.GetComponent<CameraManager>(); } }

    [Fact]
    public void MouseAndTouchTurnTheMainCameraWithinThePitchLimit() {
        StartMenu();
        GamePlayerManager.GetInstance().getData().cameraSensitivity = 1.5f;
        Scenes.playButton.Play();
        Frames(2);

        Input.SetAxis("Mouse X", 10);
        Frames(1);
        // Euler angles come back wrapped into 0 to 360, so a pitch of -45 reads as 315 below.
        Near(30, Cam.eulerAngles.y);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", -100);
        Frames(1);
        // Inputs of -100 and +100 stop at 45 and -45 (315), so the test expects pitch to be held
        // to plus or minus 45 degrees.
        Near(45, Cam.eulerAngles.x);
        Input.SetAxis("Mouse Y", 100);
        Frames(1);
        Near(315, Cam.eulerAngles.x);
        Input.SetAxis("Mouse Y", 0);

        // With the touch axes, yaw goes from 30 to 36 and pitch stays at the 45 limit despite the
        // -100 vertical touch input.
        Application.isEditor = false;
        TCKInput.SetAxis("TouchPad", "Horizontal", 2);
        TCKInput.SetAxis("Shoot Pad", "Horizontal", 4);
        TCKInput.SetAxis("TouchPad", "Vertical", -100);
        Frames(1);
        Near(36, Cam.eulerAngles.y);
        Near(45, Cam.eulerAngles.x);

        // Another frame at timeScale 0.1 must leave yaw at 36.
        Time.timeScale = 0.1f;
        Frames(1);
        Near(36, Cam.eulerAngles.y);
    }

    [Fact]
    public void AimingRunningAndRecoilMoveTheViewAndTheControllerCanBeFrozen() {
        StartLevel();
        var rig = Camera.main.GetComponent<ThirdPersonCamera.CameraController>();
        Transform player = SceneHelper.GetInstance().player.transform;
        Frames(1);
        Near(Manager.Offset_normal, rig.desiredVector);
        // The camera must sit at the player's position plus the offset turned by its own rotation,
        // for the normal and the aiming offsets alike.
        Near(player.position + Cam.rotation * Manager.Offset_normal, Cam.position);
        Manager.startRun();
        Frames(1);
        Near(Manager.Offset_running, rig.desiredVector);
        Input.SetMouseButton(1, true);
        Frames(1);
        Assert.True(Manager.isAiming());
        Near(Manager.Offset_aiming, rig.desiredVector);
        Near(player.position + Cam.rotation * Manager.Offset_aiming, Cam.position);

        Manager.Shoot();
        // One shot sets kick to 1; one frame later the vertical angle is -2, and after three more
        // frames kick is back to 0.
        Assert.Equal(1, Manager.kick);
        Frames(1);
        Near(-2, Manager.getVerticalAngle());
        Frames(3);
        Assert.Equal(0, Manager.kick);

        // While disabled, a touch value set to 1 reads as 0 and a mouse input of 10 leaves yaw
        // unchanged; re-enabling makes the stored 1 readable again.
        Manager.EnableCameraController(false);
        TCKInput.SetAxis("TouchPad", "Horizontal", 1);
        Assert.Equal(0, TCKInput.GetAxis("TouchPad", "Horizontal"));
        Input.SetAxis("Mouse X", 10);
        float yaw = Cam.eulerAngles.y;
        Frames(1);
        Near(yaw, Cam.eulerAngles.y);
        Manager.EnableCameraController(true);
        Assert.Equal(1, TCKInput.GetAxis("TouchPad", "Horizontal"));

        LookupFilter3D effect = Camera.main.GetComponent<LookupFilter3D>();
        // Effect 0 turns the lookup filter off and clears its texture; effect 2 turns it on with
        // allTex[2].
        Manager.setEffect(0);
        Assert.False(effect.enabled);
        Assert.Null(effect.LookupTexture);
        Manager.setEffect(2);
        Assert.True(effect.enabled);
        Assert.Same(Manager.allTex[2], effect.LookupTexture);
    }

    [Fact]
    public void TheOrbitCameraFollowsItsTargetAndFlagsEnemiesAtTheCentre() {
        CameraController rig = null;
        MovementController mover = null;
        Transform enemy = null;
        GameObject crosshair = null;
        // All rotation points are (0, 1.5, 0), so with the normal offset (0.5, 0, 3) the camera is
        // expected at (0.5, 1.5, -3): x is added and z is placed behind the target.
        SceneManager.AddScene("Orbit", () => {
            mover = Scenes.Add<MovementController>("Player");
            mover.gameObject.tag = "Player";
            GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            crosshair = new GameObject("Enemy Crosshair");
            cam.AddComponent<SmartCrosshair>().enemyCrosshair = crosshair;
            rig = cam.AddComponent<CameraController>();
            rig.followTarget = mover.transform;
            rig._controller = mover;
            rig.cameraRotationPoint_normal = rig.cameraRotationPoint_aiming = rig.cameraRotationPoint_running = new Vector3(0, 1.5f, 0);
            rig.camera_PositionOffset_normal = new Vector3(0.5f, 0, 3);
            rig.camera_PositionOffset_aiming = new Vector3(0.5f, 0, 1);
            rig.camera_PositionOffset_running = new Vector3(0.5f, 0, 4);
            rig.defaultFOV = 60;
            rig.runningFOV = 80;
            rig.enemyLayer = rig.bulletLayers = 1 << Scenes.enemyLayer;
            enemy = Scenes.Child("Enemy", null);
            enemy.gameObject.layer = Scenes.enemyLayer;
            enemy.position = new Vector3(0.5f, 1.5f, 20);
            enemy.gameObject.AddComponent<SphereCollider>();
        });
        SceneManager.LoadScene("Orbit");
        Frames(60);
        Transform cam = rig.transform;
        Near(new Vector3(0.5f, 1.5f, -3), cam.position);
        Assert.True(crosshair.activeSelf);
        // The expected aim is along (0.5, 1.5, 19.5), not the camera-to-enemy line (0, 0, 23); an
        // enemy at z -1 or z 80 gives plain forward instead.
        Near(new Vector3(0.5f, 1.5f, 19.5f).normalized, CameraController.getAimDirection());
        Near(Vector3.forward, CameraController.getThrowDirection());
        enemy.position = new Vector3(0.5f, 1.5f, -1);
        Near(Vector3.forward, CameraController.getAimDirection());
        enemy.position = new Vector3(0.5f, 1.5f, 80);
        Frames(1);
        Assert.False(crosshair.activeSelf);
        Near(Vector3.forward, CameraController.getAimDirection());

        mover.isRunning = true;
        Frames(1);
        // One frame of running moves the field of view 5/60 of the way from 60 to 80, and the
        // offset z from 3 to 3.25, a quarter of the way toward 4.
        Near(60 + 20 * 5f / 60, rig.GetComponent<Camera>().fieldOfView);
        Near(new Vector3(0.5f, 0, 3.25f), rig.cameraPositionOffset_current);
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 10);
        Input.SetAxis("Mouse Y", -100);
        Frames(1);
        Assert.True(rig.isAiming());
        // Aiming while running is expected to give the normal offset z of 3, not the aiming value
        // 1.
        Near(new Vector3(0.5f, 0, 3), rig.cameraPositionOffset_current);
        Near(10, cam.eulerAngles.y);
        Near(45, cam.eulerAngles.x);
    }

    [Fact]
    public void ThirdPersonCamOrbitsThePlayerAndStandsOffWhatItHits() {
        ThirdPersonCam orbit = null;
        GameObject wall = null;
        SceneManager.AddScene("Orbit Cam", () => {
            Scenes.Child("Player", null).gameObject.tag = "Player";
            orbit = Scenes.Add<ThirdPersonCam>("Camera");
            // The wall's layer 9 is the only bit in collisionLayers, and it stays inactive until
            // the first orbit check, so it cannot block that check.
            orbit.collisionLayers = 1 << 9;
            wall = Scenes.Child("Wall", null).gameObject;
            wall.layer = 9;
            wall.transform.position = new Vector3(0.65f, 1.75f, -1.5f);
            wall.AddComponent<SphereCollider>().radius = 0.3f;
            wall.SetActive(false);
        });
        SceneManager.LoadScene("Orbit Cam");
        Frames(1);
        Assert.Equal("Player", orbit.viewTarget.name);
        Transform cam = orbit.transform;

        Input.SetAxis("Mouse X", 88.8f);
        Input.SetAxis("Mouse Y", -1000);
        Frames(1);
        // An input of 88.8 yields yaw 10 and -1000 yields pitch 60; the player is at the origin,
        // so the position is just the rotated offset (0.65, 1.75, -2.5).
        Near(10, cam.eulerAngles.y);
        Near(60, cam.eulerAngles.x);
        Near(cam.rotation * new Vector3(0.65f, 1.75f, -2.5f), cam.position);

        Input.SetAxis("Mouse X", -2.4f);
        Input.SetAxis("Mouse Y", 24);
        Frames(1);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        wall.SetActive(true);
        Frames(200);
        // The expected position has no rotation applied, so yaw and pitch must be back at zero; z
        // -0.9 is 0.6, twice the 0.3 radius, in front of the wall's centre at z -1.5.
        Near(new Vector3(0.65f, 1.75f, -0.9f), cam.position);
    }
}
