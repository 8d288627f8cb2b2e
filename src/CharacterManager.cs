/*
 * Keeps the roster of characters and weapons with their unlock flags, plus the current character
 * and two selected weapon slots (index 0 primary, index 1 secondary), and persists them through
 * PersistenceManager. On Start it either restores state from a save or applies defaults, then
 * pushes the choices to the MenuManager found by tag. Each successful SetCharacter, SetWeapon or
 * SetSecondaryWeapon saves again. Unlock methods flip a flag, refresh the cached locked list and
 * then select or save. Inspector helpers rebuild the lists from scene transforms, and they rely on
 * transformHolder child order staying the same between CreateAllWeapons and
 * CreateWeaponAttachment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public enum CharacterManagerTab { Temp, Defaults, Characters, GamePlay }

public enum attachmentType { GRIP, SCOPE, EXTENDEDMAG, COMPENSATOR, STOCK }

[System.Serializable]
public class Character {
    /// <summary>
    /// Matched by exact string against save data and menu requests; lookups return the first match,
    /// so names must be unique.
    /// </summary>
    public string name;
    public bool unlockState;
}

[System.Serializable]
public class WeaponAttachment {
    public attachmentType attachment;
}

[System.Serializable]
public class WeaponInfo {
    public float range;
}

[System.Serializable]
public class Weapon {
    public string name;
    public bool unlockState;
    /// <summary>
    /// Filled by CreateWeaponAttachment; hasAttachment scans it linearly.
    /// </summary>
    public List<WeaponAttachment> attachments = new List<WeaponAttachment>();
    public WeaponInfo weaponInfo = new WeaponInfo();
}

[System.Serializable]
public class WeaponClass {
    public string weaponName;
}

[System.Serializable]
public class CharacterSaveData {
    /// <summary>
    /// Load reads indexes 0 (primary) and 1 (secondary), so a saved list needs at least two names.
    /// </summary>
    public List<string> currentWeapon;
    public List<Character> characterData;
    public List<Weapon> weaponData;
    public string currentCharacter;
}

public class CharacterManager : MonoBehaviour {
    /// <summary>
    /// Its children's names become the character roster in GetallNames.
    /// </summary>
    [Tab(CharacterManagerTab.Temp)]
    public Transform allCharactersGO;

    [Tab(CharacterManagerTab.Defaults)]
    [Header("Default")]
    public string defaultCharacter = "Joe";
    [Tab(CharacterManagerTab.Defaults)]
    public List<string> defaultWeapon;

    [Tab(CharacterManagerTab.Characters)]
    [Header("Current")]
    public string currentCharacter;
    [Tab(CharacterManagerTab.Characters)]
    public List<WeaponClass> selectedWeapon;
    [Tab(CharacterManagerTab.Characters)]
    [Header("Characters")]
    [Space(10)]
    public List<Character> allCharacters;

    [Header("Locked Characters")]
    [Tab(CharacterManagerTab.Characters)]
    [Space(10)]
    private List<Character> lockedCharacters;
    [Header("Weapons")]
    [Tab(CharacterManagerTab.Characters)]
    [Space(10)]
    public List<Weapon> allWeapons;
    [Tab(CharacterManagerTab.Characters)]
    public List<Transform> transformHolder;

    [Tab(CharacterManagerTab.GamePlay)]
    public GameObject GamePlayer;
    private MenuManager menuManager;

    private static CharacterManager instance;

    /// <summary>
    /// The first instance becomes the singleton returned by GetInstance; any later one destroys its
    /// GameObject at once.
    /// </summary>
    private void Awake() {
        if (!instance) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }

        // Seeds both selected slots from defaultWeapon before any save is read.
        setDefaultWeapons();
    }

    private void Start() {
        // A save overrides unlock flags and selections; otherwise the defaults are applied and
        // validated through the Set methods.
        if (PersistenceManager.GetInstance().SaveGameExists()) {
            Load(PersistenceManager.GetInstance().Load().charactersData);
        } else {
            currentCharacter = defaultCharacter;
            setDefaultWeapons();
            SetCharacter(currentCharacter);
            SetSecondaryWeapon(selectedWeapon[1].weaponName);
            SetWeapon(selectedWeapon[0].weaponName);
        }

        // Runs after loading so the locked cache reflects restored unlock flags.
        refreshLockedCharacters();
    }

    private void setDefaultWeapons() {
        for (int i = 0; i < 2; i++) {
            selectedWeapon[i].weaponName = defaultWeapon[i];
        }
    }

    /// <summary>
    /// Linear, case-sensitive search; returns the first match or null when absent.
    /// </summary>
    public Character getCharacter(string _name) {
        for (int i = 0; i < allCharacters.Count; i++) {
            if (allCharacters[i].name == _name) {
                return allCharacters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup over allWeapons; null when no weapon has that name.
    /// </summary>
    public Weapon getWeapon(string _name) {
        for (int i = 0; i < allWeapons.Count; i++) {
            if (allWeapons[i].name == _name) {
                return allWeapons[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Resolves a slot index to its Weapon; null if the stored name is not in allWeapons.
    /// </summary>
    public Weapon getWeapon(int _index) {
        return getWeapon(selectedWeapon[_index].weaponName);
    }

    /// <summary>
    /// Returns the live list, so edits by callers change this manager's state.
    /// </summary>
    public List<Character> getAllCharacterState() {
        return this.allCharacters;
    }

    public List<Weapon> getAllWeaponState() {
        return this.allWeapons;
    }

    /// <summary>
    /// Builds a fresh two-element array of the slot names for the spawned player.
    /// </summary>
    private string[] getCurrentWeaponNames() {
        string[] names = new string[2];
        for (int i = 0; i < 2; i++) {
            names[i] = selectedWeapon[i].weaponName;
        }

        return names;
    }

    public string getCurrentWeapon(int index) {
        return selectedWeapon[index].weaponName;
    }

    /// <summary>
    /// Merges saved unlock flags by name into the inspector-defined lists: roster entries missing
    /// from the save keep their current flags, and saved names no longer in the roster are ignored.
    /// For example, saved weapons A:true and Z:true against a roster of A and B unlock A, leave B
    /// as it was and drop Z.
    /// </summary>
    private void Load(CharacterSaveData _data) {

        for (int i = 0; i < allWeapons.Count; i++) {
            for (int j = 0; j < _data.weaponData.Count; j++) {
                if (allWeapons[i].name == _data.weaponData[j].name) {
                    allWeapons[i].unlockState = _data.weaponData[j].unlockState;
                    break;
                }
            }
        }

        for (int i = 0; i < allCharacters.Count; i++) {
            for (int j = 0; j < _data.characterData.Count; j++) {
                if (allCharacters[i].name == _data.characterData[j].name) {
                    allCharacters[i].unlockState = _data.characterData[j].unlockState;
                    break;
                }
            }
        }

        // Writes the saved names first; the Set calls below then re-validate them, falling back to
        // defaults for unknown names and leaving a slot as written when its weapon is locked.
        for (int i = 0; i < 2; i++) {
            selectedWeapon[i].weaponName = _data.currentWeapon[i];
        }

        SetCharacter(_data.currentCharacter);
        SetSecondaryWeapon(_data.currentWeapon[1]);
        SetWeapon(_data.currentWeapon[0]);
    }

    /// <summary>
    /// The character and weapon lists are the live ones, not copies; only currentWeapon is a new
    /// list.
    /// </summary>
    public CharacterSaveData getData() {
        CharacterSaveData _data = new CharacterSaveData();

        _data.currentWeapon = new List<string>();

        _data.characterData = allCharacters;

        _data.weaponData = allWeapons;

        for (int i = 0; i < 2; i++) {
            _data.currentWeapon.Add(selectedWeapon[i].weaponName);
        }

        _data.currentCharacter = currentCharacter;

        return _data;
    }

    /// <summary>
    /// Spawns the GamePlayer prefab at the origin, hands it the current character and both weapon
    /// names, and registers it as the spawn target and the scene's player.
    /// </summary>
    public void LoadPlayer() {
        Vector3 spawnPosition = Vector3.zero;

        GameObject player = Instantiate(GamePlayer, spawnPosition, Quaternion.identity);
        player.GetComponent<CharacterSystem>().SetCharacter(currentCharacter, getCurrentWeaponNames());
        SpawnManager.getInstance().setTarget(player.transform);
        SceneHelper.GetInstance().setPlayer(player);
    }

    /// <summary>
    /// Finds the MenuManager by tag on first use. An unknown name falls back to defaultCharacter
    /// through a recursive call, so defaultCharacter must exist in allCharacters.
    /// </summary>
    public void SetCharacter(string characterName) {
        if (menuManager == null) {
            MenuManager _menuManager = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>();
            if (_menuManager != null) {
                menuManager = _menuManager;
            } else {
                return;
            }
        }

        if (getCharacter(characterName) == null) {
            currentCharacter = defaultCharacter;
            SetCharacter(currentCharacter);
        } else {
            // A locked character is ignored: currentCharacter, the menu and the save stay
            // unchanged.
            if (getCharacter(characterName).unlockState == false) {
                return;
            }

            currentCharacter = characterName;
            menuManager.SetMenuCharacter(characterName);
            PersistenceManager.GetInstance().Save();
        }
    }

    /// <summary>
    /// Sets the primary slot. An unknown name is replaced by defaultWeapon[0], which must itself be
    /// in allWeapons; a locked weapon leaves the slot unchanged and nothing is saved.
    /// </summary>
    public void SetWeapon(string weaponName) {
        CheckManager();

        if (getWeapon(weaponName) == null) {
            weaponName = defaultWeapon[0];
        }

        if (getWeapon(weaponName).unlockState == false) {
            return;
        }

        selectedWeapon[0].weaponName = weaponName;
        menuManager.SetPrimaryMenuWeapon(weaponName);
        PersistenceManager.GetInstance().Save();
    }

    /// <summary>
    /// Mirrors SetWeapon for slot 1, with defaultWeapon[1] as the fallback.
    /// </summary>
    public void SetSecondaryWeapon(string weaponName) {
        CheckManager();

        if (getWeapon(weaponName) == null) {
            weaponName = defaultWeapon[1];
        }

        if (getWeapon(weaponName).unlockState == false) {
            return;
        }

        selectedWeapon[1].weaponName = weaponName;
        menuManager.SetSecondaryMenuWeapon(weaponName);
        PersistenceManager.GetInstance().Save();
    }

    /// <summary>
    /// True while at least one character was still locked at the last refresh.
    /// </summary>
    public bool canUnlockCharacter() {
        return !(lockedCharacters.Count == 0);
    }

    private void refreshLockedCharacters() {
        lockedCharacters = new List<Character>();
        for (int i = 0; i < allCharacters.Count; i++) {
            if (!allCharacters[i].unlockState) {
                lockedCharacters.Add(allCharacters[i]);
            }
        }
    }

    /// <summary>
    /// Picks uniformly among locked characters (integer Random.Range excludes its upper bound, so
    /// every index from 0 to Count-1 can come up), unlocks it and returns its name; returns an
    /// empty string when none are locked.
    /// </summary>
    public string unlockRandomCharacter() {
        if (lockedCharacters.Count == 0) {
            return string.Empty;
        }

        string charName;

        int randomIndex = UnityEngine.Random.Range(0, lockedCharacters.Count);

        charName = lockedCharacters[randomIndex].name;

        UnlockCharacter(lockedCharacters[randomIndex].name);

        return charName;
    }

    /// <summary>
    /// Expects a name present in allCharacters. Refreshes the locked cache before saving so
    /// canUnlockCharacter sees the change.
    /// </summary>
    public void UnlockCharacter(string name) {
        Character _character = getCharacter(name);

        _character.unlockState = true;

        refreshLockedCharacters();

        PersistenceManager.GetInstance().Save();
    }

    /// <summary>
    /// The save happens inside SetCharacter; the locked cache is refreshed afterwards.
    /// </summary>
    public void UnlockCharacterAndSet(string name) {
        Character _character = getCharacter(name);

        _character.unlockState = true;

        SetCharacter(name);

        refreshLockedCharacters();
    }

    /// <summary>
    /// SetWeapon performs the save after selecting the newly unlocked weapon.
    /// </summary>
    public void UnlockWeaponAndSet(string name) {
        Weapon _weapon = getWeapon(name);

        _weapon.unlockState = true;

        SetWeapon(name);
    }

    public void UnlockSecondaryWeaponAndSet(string name) {
        Weapon _weapon = getWeapon(name);

        _weapon.unlockState = true;

        SetSecondaryWeapon(name);
    }

    /// <summary>
    /// Reports whether the named weapon lists at least one attachment of the given type.
    /// </summary>
    public bool hasAttachment(attachmentType _type, string weaponName) {
        Weapon _weapon = getWeapon(weaponName);

        if (_weapon == null) {
            // just in case if weapon can't be found
            return false;
        }

        for (int i = 0; i < _weapon.attachments.Count; i++) {
            if (_weapon.attachments[i].attachment == _type) {
                return true;
            }
        }

        return false;
    }

    #region Helper Methods
    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void GetallNames() {
        allCharacters.Clear();

        for (int i = 0; i < allCharactersGO.childCount; i++) {
            Character _character = new Character();

            _character.name = allCharactersGO.GetChild(i).name;
            _character.unlockState = false;

            allCharacters.Add(_character);
        }
    }

    /// <summary>
    /// Same lookup as in SetCharacter; its early return ends only this helper, not the caller.
    /// </summary>
    private void CheckManager() {
        if (menuManager == null) {
            MenuManager _menuManager = GameObject.FindGameObjectWithTag("MenuManager").GetComponent<MenuManager>();
            if (_menuManager != null) {
                menuManager = _menuManager;
            } else {
                return;
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void CreateAllWeapons() {
        allWeapons.Clear();

        for (int i = 0; i < transformHolder.Count; i++) {
            for (int j = 0; j < transformHolder[i].childCount; j++) {
                Weapon _weapon = new Weapon();
                _weapon.name = transformHolder[i].GetChild(j).name;
                allWeapons.Add(_weapon);
            }
        }
    }

    [Inspect]
    [Tab(CharacterManagerTab.Temp)]
    public void ChangeWeaponName() {
        int index = 0;

        for (int i = 0; i < transformHolder.Count; i++) {
            for (int j = 0; j < transformHolder[i].childCount; j++) {
                transformHolder[i].GetChild(j).name = transformHolder[i].GetChild(j).name + "(" + index + ")";
                index++;
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void ChangeWeaponNameBack() {
        for (int i = 0; i < transformHolder.Count; i++) {
            for (int j = 0; j < transformHolder[i].childCount; j++) {
                int length = transformHolder[i].GetChild(j).name.LastIndexOf('(');
                if (length >= 0) {
                    transformHolder[i].GetChild(j).name = transformHolder[i].GetChild(j).name.Substring(0, length);
                }
            }
        }
    }

    [Tab(CharacterManagerTab.Temp)]
    [Inspect]
    public void CreateWeaponAttachment() {
        int index = 0;

        for (int i = 0; i < transformHolder.Count; i++) {
            for (int j = 0; j < transformHolder[i].childCount; j++) {
                // Finds an Attachments node anywhere under the weapon, the weapon itself included.
                Transform attachmentTransform = SearchHierarchyForTrans(transformHolder[i].GetChild(j), "Attachments");

                if (allWeapons[index].attachments != null) {
                    allWeapons[index].attachments.Clear();
                }

                // Each weapon gets a fresh list, so a weapon without an Attachments node ends with
                // none.
                allWeapons[index].attachments = new List<WeaponAttachment>();

                if (attachmentTransform != null) {
                    for (int k = 0; k < attachmentTransform.childCount; k++) {
                        // Only children named exactly Grip, Scope, Mag, Compensator or Stock
                        // count; other names are ignored and duplicate names add repeated entries.
                        switch (attachmentTransform.GetChild(k).name) {
                            case "Grip":
                                WeaponAttachment _attachment = new WeaponAttachment();
                                _attachment.attachment = attachmentType.GRIP;
                                allWeapons[index].attachments.Add(_attachment);
                                break;
                            case "Scope":
                                WeaponAttachment _attachment2 = new WeaponAttachment();
                                _attachment2.attachment = attachmentType.SCOPE;
                                allWeapons[index].attachments.Add(_attachment2);
                                break;
                            case "Mag":
                                WeaponAttachment _attachment3 = new WeaponAttachment();
                                _attachment3.attachment = attachmentType.EXTENDEDMAG;
                                allWeapons[index].attachments.Add(_attachment3);
                                break;
                            case "Compensator":
                                WeaponAttachment _attachment4 = new WeaponAttachment();
                                _attachment4.attachment = attachmentType.COMPENSATOR;
                                allWeapons[index].attachments.Add(_attachment4);
                                break;
                            case "Stock":
                                WeaponAttachment _attachment5 = new WeaponAttachment();
                                _attachment5.attachment = attachmentType.STOCK;
                                allWeapons[index].attachments.Add(_attachment5);
                                break;
                            default:
                                break;
                        }
                    }
                }

                index++;
            }
        }
    }

    /// <summary>
    /// Depth-first, pre-order search returning the first transform with the exact name, or null.
    /// </summary>
    public Transform SearchHierarchyForTrans(Transform current, string name) {
        if (current.name == name) {
            return current;
        }

        for (int i = 0; i < current.childCount; i++) {
            Transform found = SearchHierarchyForTrans(current.GetChild(i), name);
            if (found != null) {
                return found;
            }
        }

        return null;
    }

    [Inspect]
    public void GiveWeaponInfo() {
        for (int i = 0; i < allWeapons.Count; i++) {
            allWeapons[i].weaponInfo.range = 85f;
        }
    }
    #endregion
    /// <summary>
    /// Null until the first Awake has run.
    /// </summary>
    public static CharacterManager GetInstance() {
        return instance;
    }
}
