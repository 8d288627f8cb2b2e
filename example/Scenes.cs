using System.Collections.Generic;
using System.Linq;
using Colorful;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene files, written as code: each builder makes the objects that the scene holds.
/// </summary>
public static class Scenes {
    public static readonly string[] characters = { "Joe", "Ana", "Max", "Zoe" };
    public static readonly string[] weapons = { "M4", "Pistol", "Shotgun", "AK" };
    public const int enemyLayer = 8;

    /// <summary>The menu's Play button.</summary>
    public static MenuHelper playButton;

    static GameObject gamePlayer;

    public static void Register() {
        SceneManager.AddScene("Main Menu", MainMenu);
        SceneManager.AddScene("Load Menu", () => Add<LoadingScreen>("Loading Screen"));
        SceneManager.AddScene("Test World", TestWorld);
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component, new() {
        return Child(name, parent).gameObject.AddComponent<T>();
    }

    public static Transform Child(string name, Transform parent) {
        Transform child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }

    static void MainMenu() {
        // GamePlayerManager comes before CharacterManager and ResourceManager: its first start writes
        // the save that theirs read, as the script execution order does in the editor.
        Transform holder = Add<ManagerHolder>("ManagerHolder").transform;
        Add<PersistenceManager>("PersistenceManager", holder);
        Add<GameSceneManager>("GameSceneManager", holder);
        Add<GamePlayerManager>("GamePlayerManager", holder);
        Add<ResourceManager>("ResourceManager", holder);
        CharacterManager manager = Add<CharacterManager>("CharacterManager", holder);
        manager.allCharacters = characters.Select((n, i) => new Character { name = n, unlockState = i < 2 }).ToList();
        manager.allWeapons = weapons.Select((n, i) => new Weapon { name = n, unlockState = i < 3 }).ToList();
        manager.allWeapons[0].attachments.Add(new WeaponAttachment { attachment = attachmentType.SCOPE });
        manager.defaultWeapon = new List<string> { "M4", "Pistol" };
        manager.selectedWeapon = new List<WeaponClass> { new WeaponClass(), new WeaponClass() };
        manager.GamePlayer = gamePlayer ? gamePlayer : gamePlayer = GamePlayer();
        Add<PurchaseManager>("PurchaseManager", holder);

        MenuManager menu = Add<MenuManager>("MenuManager");
        menu.gameObject.tag = "MenuManager";
        CharacterModelUI turntable = menu.characterModelUI = menu.gameObject.AddComponent<CharacterModelUI>();
        turntable._manager = manager;
        turntable.allcharGO = Child("Characters", menu.transform);
        turntable.allCharacters = characters.Select(n => new menuCharacter { characterName = n, characterGO = Child(n, turntable.allcharGO).gameObject }).ToList();
        turntable.characterName = Add<Text>("Character Name", menu.transform);
        menu.primaryWeaponText = Add<Text>("Primary Weapon", menu.transform);
        menu.secondaryWeaponText = Add<Text>("Secondary Weapon", menu.transform);

        MenuManagerUI ui = Add<MenuManagerUI>("MenuManagerUI");
        ui.giftPanel = Child("Gift Panel", ui.transform).gameObject;
        ui.giftText = Add<Text>("Gift", ui.giftPanel.transform);
        ui.nextGiftText = Add<Text>("Next Gift", ui.giftPanel.transform);
        ui.giftPanel.SetActive(false);

        GameMusicManager music = Add<GameMusicManager>("GameMusicManager");
        music._musicSource = music.gameObject.AddComponent<AudioSource>();
        music._ambientSource = music.gameObject.AddComponent<AudioSource>();
        playButton = Add<MenuHelper>("MenuHelper");
    }

    /// <summary>The player prefab: one model per character, each with its bones, and the weapon models.</summary>
    static GameObject GamePlayer() {
        GameObject player = new GameObject("GamePlayer") { tag = "Player", isPrefab = true };
        player.AddComponent<MovementController>();
        CharacterAnimator animator = player.AddComponent<CharacterAnimator>();
        animator.boneSegments = new[] { new BoneSegment { wieght = 0.5f } };
        animator.headSegment = new BoneSegment { wieght = 1 };
        player.AddComponent<CharacterMotor>();
        CharacterSystem system = player.AddComponent<CharacterSystem>();
        system.characterModels = Child("Models", player.transform);
        foreach (string name in characters) {
            Transform model = Child(name, system.characterModels);
            model.gameObject.AddComponent<Animator>();
            AnimationIK ik = model.gameObject.AddComponent<AnimationIK>();
            ik.rightHandPos = Child("Right Hand Target", model);
            Transform spine = Child("Character_Spine", model);
            spine.localPosition = new Vector3(0, 1.2f, 0);
            Child("Character_Neck", spine).localPosition = new Vector3(0, 0.4f, 0);
            Child("Character1_RightHand", spine).localPosition = new Vector3(0.3f, 0.1f, 0.3f);
        }
        system.weaponModels = Child("Weapons", player.transform);
        foreach (string name in weapons) Child(name, system.weaponModels);
        return player;
    }

    static void TestWorld() {
        Add<SceneHelper>("SceneHelper");
        Add<SpawnManager>("SpawnManager");
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<LookupFilter3D>();
        cam.AddComponent<FreeForm>();
        CameraManager manager = cam.AddComponent<CameraManager>();
        manager.Offset_normal = new Vector3(0.5f, 1.8f, -3f);
        manager.Offset_aiming = new Vector3(0.6f, 1.6f, -1.5f);
        manager.Offset_running = new Vector3(0.4f, 1.8f, -3.5f);
        manager.kickOffset = 1;
        manager.mouseSensitivity = new Vector2(2, 2);
        manager.touchSensitivity = new Vector2(1, 1);
        manager.touchAimSensitivity = new Vector2(0.5f, 0.5f);
        manager.allTex = Enumerable.Range(0, 8).Select(i => new Texture2D { name = "Lookup " + i }).ToList();
        cam.AddComponent<ThirdPersonCamera.CameraController>();
        Transform enemy = Child("Enemy", null);
        enemy.gameObject.layer = enemyLayer;
        enemy.position = new Vector3(0, 1.5f, 12);
        enemy.gameObject.AddComponent<SphereCollider>().radius = 1;
    }
}
