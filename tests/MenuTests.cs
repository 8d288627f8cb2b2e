/*
 * Tests for the main menu: managers surviving scene loads, the play and quit round trip, restoring
 * a saved game, choosing characters and weapons, unlocks, and the inspector tools that build
 * character and weapon lists from the scene hierarchy. Characters looks up the singleton on each
 * access, and Menu finds the object tagged MenuManager each time, so both follow the current run
 * and scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest {
    static CharacterManager Characters { get { return CharacterManager.GetInstance(); } }
    static MenuManager Menu { get { return GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>(); } }

    [Fact]
    public void ManagersOutliveSceneLoadsAndASecondHolderDestroysItself() {
        StartMenu();
        CharacterManager characters = Characters;
        // Reloading the menu must keep the same CharacterManager and leave exactly one holder, and
        // one of each listed manager, among all game objects.
        SceneManager.LoadScene("Main Menu");
        Frames(1);

        // The implicit bool conversion is true only while the manager object has not been
        // destroyed.
        Assert.True(characters);
        Assert.Same(characters, Characters);
        Assert.Single(GameObject.all, g => g.GetComponent<ManagerHolder>() != null);
        foreach (Type manager in new[] { typeof(PersistenceManager), typeof(GameSceneManager), typeof(GamePlayerManager), typeof(ResourceManager), typeof(CharacterManager), typeof(PurchaseManager) }) {
            Assert.Single(GameObject.all, g => g.GetComponent(manager) != null);
        }
    }

    [Fact]
    public void PlayGoesThroughTheLoadingSceneAndQuitReturnsToTheMenu() {
        StartMenu();
        // getGameState is true in the menu and false once the level is running.
        Assert.True(GameSceneManager.GetInstance().getGameState());
        Characters.SetWeapon("Shotgun");

        // Play switches to the Load Menu scene at once and reaches Test World after one frame.
        Scenes.playButton.Play();
        Assert.Equal("Load Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("Test World", GameSceneManager.GetInstance().currentLevelToLoad);
        Frames(1);
        Assert.Equal("Test World", SceneManager.GetActiveScene().name);
        Assert.False(GameSceneManager.GetInstance().getGameState());

        GameSceneManager.GetInstance().QuitGame();
        Frames(1);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        // Two more frames let the menu show the default character Joe and the Shotgun chosen
        // before playing.
        Frames(2);
        Assert.Equal("Joe", Menu.characterModelUI.characterName.text);
        Assert.Equal("Shotgun", Menu.primaryWeaponText.text);
    }

    [Fact]
    public void ASecondStartRestoresTheSavedGame() {
        // No save.json exists before the first start, and the first start writes one.
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(saveFolder, "save.json")));
        StartMenu();
        Assert.True(PersistenceManager.GetInstance().SaveGameExists());
        // No Save call comes before Restart, so these values must reach the save file through the
        // calls themselves.
        Characters.UnlockCharacterAndSet("Max");
        Characters.UnlockWeaponAndSet("AK");
        Characters.SetSecondaryWeapon("Shotgun");
        GameSceneManager.GetInstance().Load(new SceneInfo { musicOn = false, soundOn = true });
        GamePlayerData player = GamePlayerManager.GetInstance().getData();
        player.cameraSensitivity = 2.5f;
        GamePlayerManager.GetInstance().setDaysLast(7);
        ResourceManager.GetInstance().addGem(30);

        Restart();
        StartMenu();

        Assert.False(GameSceneManager.GetInstance().getData().musicOn);
        Assert.True(GameSceneManager.GetInstance().getData().soundOn);
        GamePlayerData restored = GamePlayerManager.GetInstance().getData();
        Assert.Equal(2.5f, restored.cameraSensitivity);
        Assert.Equal(7, restored.bestDay);
        Assert.Equal(player.giftActivity.start, restored.giftActivity.start);
        Assert.Equal("Max", Characters.currentCharacter);
        Assert.True(Characters.getCharacter("Max").unlockState);
        // Zoe stays locked because only Max was unlocked.
        Assert.False(Characters.getCharacter("Zoe").unlockState);
        Assert.True(Characters.getWeapon("AK").unlockState);
        Assert.Equal("AK", Characters.getCurrentWeapon(0));
        Assert.Equal("Shotgun", Characters.getCurrentWeapon(1));
        Assert.Equal(30, ResourceManager.GetInstance().getData().Gem);
        Assert.Equal("Max", Menu.characterModelUI.characterName.text);
    }

    [Fact]
    public void ChoosingACharacterShowsAndSpinsItsModelAndSavesIt() {
        StartMenu();
        CharacterModelUI turntable = Menu.characterModelUI;
        Assert.Equal("Joe", Characters.currentCharacter);

        // Choosing Ana updates the current character, the name label and the single active model,
        // and saves the choice.
        Characters.SetCharacter("Ana");
        Assert.Equal("Ana", Characters.currentCharacter);
        Assert.Equal("Ana", turntable.characterName.text);
        Assert.Equal(new[] { "Ana" }, turntable.allCharacters.Where(c => c.characterGO.activeSelf).Select(c => c.characterName));
        Assert.Equal("Ana", PersistenceManager.GetInstance().Load().charactersData.currentCharacter);
        Transform model = turntable.allCharacters[1].characterGO.transform;
        float yaw = model.eulerAngles.y;
        // 30 frames of 1/60 s make half a second, and the model turns 17.5 degrees in that time,
        // which is 35 degrees per second.
        Frames(30);
        Near(yaw + 17.5f, model.eulerAngles.y);

        // Max is still locked, so that choice is ignored. An unknown name falls back to Joe.
        Characters.SetCharacter("Max");
        Assert.Equal("Ana", Characters.currentCharacter);
        Characters.SetCharacter("Nobody");
        Assert.Equal("Joe", Characters.currentCharacter);
        Assert.Equal("Joe", turntable.characterName.text);
    }

    [Fact]
    public void ChoosingWeaponsFillsTheirSlotsAndSavesThem() {
        StartMenu();
        // The defaults are M4 as primary and Pistol as secondary.
        Assert.Equal("M4", Menu.primaryWeaponText.text);
        Assert.Equal("Pistol", Menu.secondaryWeaponText.text);

        Characters.SetWeapon("Shotgun");
        Characters.SetSecondaryWeapon("M4");
        Assert.Equal("Shotgun", Characters.getCurrentWeapon(0));
        Assert.Equal("Shotgun", Menu.primaryWeaponText.text);
        Assert.Equal("M4", Menu.secondaryWeaponText.text);
        // The saved list holds the primary weapon first and the secondary weapon second.
        Assert.Equal(new List<string> { "Shotgun", "M4" }, PersistenceManager.GetInstance().Load().charactersData.currentWeapon);

        // AK is locked, so both setters leave the slots unchanged.
        Characters.SetWeapon("AK");
        Characters.SetSecondaryWeapon("AK");
        Assert.Equal("Shotgun", Characters.getCurrentWeapon(0));
        Assert.Equal("M4", Characters.getCurrentWeapon(1));

        Assert.True(Characters.hasAttachment(attachmentType.SCOPE, "M4"));
        Assert.False(Characters.hasAttachment(attachmentType.GRIP, "M4"));
        // An unknown weapon name reports no attachment.
        Assert.False(Characters.hasAttachment(attachmentType.SCOPE, "Nobody's gun"));

        // Saving weapon names that match no weapon makes the next start fall back to M4 and
        // Pistol.
        Characters.selectedWeapon[0].weaponName = "Removed gun";
        Characters.selectedWeapon[1].weaponName = "Removed gun";
        PersistenceManager.GetInstance().Save();
        Restart();
        StartMenu();
        Assert.Equal("M4", Characters.getCurrentWeapon(0));
        Assert.Equal("Pistol", Characters.getCurrentWeapon(1));
    }

    [Fact]
    public void UnlocksPickOnlyLockedCharactersUntilNoneIsLeft() {
        StartMenu();
        // Unlocking a character does not change the current character.
        Characters.UnlockCharacter("Max");
        Assert.True(Characters.getCharacter("Max").unlockState);
        Assert.Equal("Joe", Characters.currentCharacter);

        Assert.True(Characters.canUnlockCharacter());
        // With Max unlocked, Zoe is the only locked character, so the random pick must return it.
        // Afterwards none is locked and the pick returns an empty string.
        Assert.Equal("Zoe", Characters.unlockRandomCharacter());
        Assert.True(PersistenceManager.GetInstance().Load().charactersData.characterData.All(c => c.unlockState));
        Assert.False(Characters.canUnlockCharacter());
        Assert.Equal(string.Empty, Characters.unlockRandomCharacter());

        Characters.UnlockWeaponAndSet("AK");
        Assert.Equal("AK", Characters.getCurrentWeapon(0));
        // Even with AK locked again, UnlockSecondaryWeaponAndSet puts it in slot 1.
        Characters.getWeapon("AK").unlockState = false;
        Characters.UnlockSecondaryWeaponAndSet("AK");
        Assert.Equal("AK", Characters.getCurrentWeapon(1));
    }

    [Fact]
    public void InspectorToolsBuildTheListsFromTheHierarchy() {
        StartMenu();
        CharacterManager manager = Characters;
        Transform models = Scenes.Child("Models", null);
        foreach (string name in new[] { "Zoe", "Extra", "Joe" }) Scenes.Child(name, models);
        CharacterModelUI turntable = Menu.characterModelUI;
        // getChar builds the list from the children of allcharGO. Of Zoe, Extra and Joe, it lists
        // Joe first and then Zoe, skips Extra, and Joe's entry is child index 2.
        turntable.allcharGO = models;
        turntable.getChar();
        Assert.Equal(new[] { "Joe", "Zoe" }, turntable.allCharacters.Select(c => c.characterName));
        Assert.Same(models.GetChild(2).gameObject, turntable.allCharacters[0].characterGO);

        QuickCharSet quick = Scenes.Add<QuickCharSet>("Quick");
        quick.manager = manager;
        quick.tempGO = new GameObject("Temp");
        quick.parent = Scenes.Child("Parent", null);
        quick.allChar = models;
        // setCharacters leaves two children under parent; the second is named Zoe and holds a
        // child also named Zoe, whose scale is checked.
        quick.setCharacters();
        Assert.Equal(2, quick.parent.childCount);
        Assert.Equal("Zoe", quick.parent.GetChild(1).name);
        Assert.Equal("Zoe", quick.parent.GetChild(1).GetChild(0).name);
        Assert.Equal(53.30516f, quick.parent.GetChild(1).GetChild(0).localScale.x);

        manager.allCharactersGO = models;
        // GetallNames takes every child name in hierarchy order, all of them locked.
        manager.GetallNames();
        Assert.Equal(new[] { "Zoe", "Extra", "Joe" }, manager.allCharacters.Select(c => c.name));
        Assert.DoesNotContain(manager.allCharacters, c => c.unlockState);

        Transform rifles = Scenes.Child("Rifles", null);
        Transform attachments = Scenes.Child("Attachments", Scenes.Child("Body", Scenes.Child("G36", rifles)));
        foreach (string name in new[] { "Grip", "Scope", "Mag", "Compensator", "Stock", "Laser" }) Scenes.Child(name, attachments);
        Scenes.Child("P90", rifles);
        manager.transformHolder = new List<Transform> { rifles };
        // Each child of each transformHolder entry becomes a weapon, in child order.
        manager.CreateAllWeapons();
        Assert.Equal(new[] { "G36", "P90" }, manager.allWeapons.Select(w => w.name));
        // ChangeWeaponName renames P90 to P90(1), and ChangeWeaponNameBack restores it.
        manager.ChangeWeaponName();
        Assert.Equal("P90(1)", rifles.GetChild(1).name);
        manager.ChangeWeaponNameBack();
        Assert.Equal("P90", rifles.GetChild(1).name);
        // The six children under G36's Body/Attachments give five attachments in child order: Mag
        // maps to EXTENDEDMAG and Laser gives none. P90 has no Attachments child and gets an empty
        // list.
        manager.CreateWeaponAttachment();
        Assert.Equal(new[] { attachmentType.GRIP, attachmentType.SCOPE, attachmentType.EXTENDEDMAG, attachmentType.COMPENSATOR, attachmentType.STOCK },
            manager.allWeapons[0].attachments.Select(a => a.attachment));
        Assert.Empty(manager.allWeapons[1].attachments);
        // GiveWeaponInfo sets a range of 85 on every weapon.
        manager.GiveWeaponInfo();
        Assert.All(manager.allWeapons, w => Assert.Equal(85f, w.weaponInfo.range));
    }
}
