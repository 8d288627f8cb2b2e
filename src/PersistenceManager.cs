using System.IO;
using System.Text.Json;
using UnityEngine;

[System.Serializable]
public class SaveData {
    public SceneInfo sceneData;
    public GamePlayerData playerData;
    public CharacterSaveData charactersData;
    public ResourceData resourceData;
}

/// <summary>
/// Keeps the game in one JSON file under Application.persistentDataPath: what each manager's getData
/// returns.
/// </summary>
public class PersistenceManager : MonoBehaviour {
    private static PersistenceManager instance;
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

    private void Awake() {
        if (!instance) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    private string SavePath() {
        return Path.Combine(Application.persistentDataPath, "save.json");
    }

    public bool SaveGameExists() {
        return File.Exists(SavePath());
    }

    public void Save() {
        SaveData data = new SaveData();
        data.sceneData = GameSceneManager.GetInstance().getData();
        data.playerData = GamePlayerManager.GetInstance().getData();
        data.charactersData = CharacterManager.GetInstance().getData();
        data.resourceData = ResourceManager.GetInstance().getData();

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath(), JsonSerializer.Serialize(data, options));
    }

    public SaveData Load() {
        return JsonSerializer.Deserialize<SaveData>(File.ReadAllText(SavePath()), options);
    }

    public static PersistenceManager GetInstance() {
        return instance;
    }
}
