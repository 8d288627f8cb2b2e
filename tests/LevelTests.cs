/*
 * Tests for the level scene: saved camera settings, the spawned player's model and bone setup,
 * input reaching the animator, the body turning after the camera, animator triggers and right-hand
 * IK. Player and Animation look up the current player on each access, so they follow the new level
 * after Restart.
 */
using System;
using System.Linq;
using Colorful;
using TouchControlsKit;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
    static GameObject Player { get { return SceneHelper.GetInstance().player; } }
    static CharacterAnimator Animation { get { return Player.GetComponent<CharacterAnimator>(); } }

    /// <summary>
    /// Returns the names of the active children of parent in child order, skipping inactive ones.
    /// </summary>
    static string[] Shown(Transform parent) {
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    [Fact]
    public void TheLevelAppliesTheSavedCameraSettingsAndSpawnsTheChosenPlayer() {
        StartMenu();
        CharacterManager.GetInstance().SetCharacter("Ana");
        GamePlayerManager.GetInstance().getData().cameraSensitivity = 1.5f;
        GamePlayerManager.GetInstance().getData().cameraEffect = 3;
        // Saving and restarting makes the level read these values back from the save rather than
        // from memory.
        PersistenceManager.GetInstance().Save();
        Restart();
        StartLevel();

        Assert.Equal(1.5f, SceneHelper.GetInstance().camSensitivity);
        LookupFilter3D effect = Camera.main.GetComponent<LookupFilter3D>();
        Assert.True(effect.enabled);
        // cameraEffect 3 selects allTex[3] as the lookup texture of the enabled camera filter.
        Assert.Same(Camera.main.GetComponent<CameraManager>().allTex[3], effect.LookupTexture);

        Assert.Equal("GamePlayer(Clone)", Player.name);
        Near(Vector3.zero, Player.transform.position);
        Assert.Same(Player.transform, SpawnManager.getInstance().target);
        CharacterSystem system = Player.GetComponent<CharacterSystem>();
        // Only the chosen model and the default M4 are active. The animator and the spine bone
        // both come from the model at child index 1.
        Assert.Equal(new[] { "Ana" }, Shown(system.characterModels));
        Assert.Equal(new[] { "M4" }, Shown(system.weaponModels));
        Assert.Same(system.characterModels.GetChild(1).GetComponent<Animator>(), Animation.getAnimator());
        Assert.Same(system.characterModels.GetChild(1), Animation.boneSegments[0].bone.parent);
        Assert.Equal("Character_Spine", Animation.boneSegments[0].bone.name);
        Assert.Equal("Character_Neck", Animation.headSegment.bone.name);
    }

    [Fact]
    public void StickInputReachesTheAnimatorAndTheCharacterTurnsTowardTheCamera() {
        StartLevel();
        Animator animator = Animation.getAnimator();
        Input.SetAxis("Vertical", 1);
        Frames(3);
        Near(1, animator.GetFloat("Speed"));
        Near(1, animator.GetFloat("Vertical"));
        Input.SetAxis("Vertical", 0);
        // An axis of 0.5 yields 0.25 in both Speed and Horizontal, so these parameters are not the
        // raw axis value.
        Input.SetAxis("Horizontal", 0.5f);
        Frames(3);
        Near(0.25f, animator.GetFloat("Speed"));
        Near(0.25f, animator.GetFloat("Horizontal"));
        Near(0, animator.GetFloat("Vertical"));

        // Outside the editor, movement is read from TCKInput's Left Joystick axis instead of
        // Input.
        Application.isEditor = false;
        TCKInput.SetAxis("Left Joystick", "Vertical", -1);
        Frames(3);
        Near(-1, animator.GetFloat("Vertical"));
        Application.isEditor = true;

        // One frame of Mouse X 45 turns the camera yaw to 90.
        Input.SetAxis("Mouse X", 45);
        Frames(1);
        Input.SetAxis("Mouse X", 0);
        Near(90, Camera.main.transform.eulerAngles.y);
        Frames(1);
        // The body turns gradually: 4.5 degrees after one frame, which is 5 percent of the
        // 90-degree gap, and it is fully aligned within 30 more frames.
        Near(4.5f, Player.transform.eulerAngles.y);
        Frames(30);
        Near(90, Player.transform.eulerAngles.y);

        // With timeScale at 0, ten frames of mouse input turn neither the camera nor the body.
        Time.timeScale = 0;
        Input.SetAxis("Mouse X", 45);
        Frames(10);
        Near(90, Camera.main.transform.eulerAngles.y);
        Near(90, Player.transform.eulerAngles.y);
    }

    [Fact]
    public void TheAnimatorFollowsRunningAimingAndPitchAndPlaysItsTriggers() {
        StartLevel();
        Animator animator = Animation.getAnimator();
        Player.GetComponent<MovementController>().isRunning = true;
        Input.SetMouseButton(1, true);
        // One frame of Mouse Y -15 while running and aiming gives a camera vertical angle of 30, a
        // spine pitch of 15 and a head local pitch of 345, which is minus 15.
        Input.SetAxis("Mouse Y", -15);
        Frames(1);
        Input.SetAxis("Mouse Y", 0);
        Frames(2);
        Assert.True(animator.GetBool("Running"));
        Assert.True(animator.GetBool("Aiming"));
        Near(30, Camera.main.GetComponent<CameraManager>().getVerticalAngle());
        Near(15, Animation.boneSegments[0].bone.eulerAngles.x);
        Near(345, Animation.headSegment.bone.localRotation.eulerAngles.x);

        var triggers = new (Action play, string trigger)[] {
            (Animation.Die, "Die"), (Animation.Revive, "Revive"), (Animation.Fire, "Fire"),
            (Animation.ThrowGrenade, "ThrowGrenade"), (Animation.ReloadWeapon, "Reload"), (Animation.endReloadWeapon, "EndReload")
        };
        // Each trigger must be off before its method runs and on after it, checked pair by pair in
        // order.
        foreach (var (play, trigger) in triggers) {
            Assert.False(animator.GetBool(trigger));
            play();
            Assert.True(animator.GetBool(trigger));
        }
        var controller = new RuntimeAnimatorController();
        // ChangeAnimator swaps the controller on the same Animator object.
        Animation.ChangeAnimator(controller);
        Assert.Same(controller, animator.runtimeAnimatorController);
    }

    [Fact]
    public void HandIkPinsTheRightHandOnlyWhileItIsOn() {
        StartLevel();
        Animator animator = Animation.getAnimator();
        AnimationIK ik = animator.GetComponent<AnimationIK>();
        Frames(1);
        // Before SetUP is called, the right-hand IK weight stays 0.
        Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));

        // SetUP with an offset puts rightHandPos under the right-hand bone at that local position.
        // Both weights go to 1 and the IK goal follows it.
        ik.SetUP(new Vector3(0, 0.1f, 0.2f));
        Assert.Equal("Character1_RightHand", ik.rightHandPos.parent.name);
        Near(new Vector3(0, 0.1f, 0.2f), ik.rightHandPos.localPosition);
        Frames(1);
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightHand));
        Assert.Equal(1f, animator.GetIKRotationWeight(AvatarIKGoal.RightHand));
        Near(ik.rightHandPos.position, animator.GetIKPosition(AvatarIKGoal.RightHand));

        Transform target = Scenes.Child("Target", null);
        target.position = new Vector3(1, 2, 3);
        // SetUP with a transform makes the goal follow that target instead.
        ik.SetUP(target);
        Frames(1);
        Near(target.position, animator.GetIKPosition(AvatarIKGoal.RightHand));
        // With useIk off, moving the target leaves the goal at its last position, (1, 2, 3).
        ik.useIk = false;
        target.position = new Vector3(5, 5, 5);
        Frames(1);
        Near(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.RightHand));
    }
}
