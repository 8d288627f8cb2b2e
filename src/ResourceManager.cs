using UnityEngine;

public class ResourceManager : MonoBehaviour {
    private ResourceData resourceData = new ResourceData();
    private static ResourceManager instance;

    private void Awake() {
        if (!instance) {
            instance = this;
        } else {
            DestroyImmediate(gameObject);
        }
    }

    private void Start() {
        if (PersistenceManager.GetInstance().SaveGameExists()) {
            Load(PersistenceManager.GetInstance().Load().resourceData);
        }
    }

    private void Load(ResourceData _data) {
        if (_data != null) {
            resourceData = _data;
        }
    }

    public ResourceData getData() {
        return resourceData;
    }

    public void addGem(int amount) {
        resourceData.Gem += amount;
        PersistenceManager.GetInstance().Save();
    }

    public static ResourceManager GetInstance() {
        return instance;
    }
}
