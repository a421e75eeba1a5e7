/*
 * Builds the editor's asset catalogue at Awake: it maps prefabs by name, turns each prefab's
 * AssetSetup into an Asset, then loads asset XML files from Resources, which update or add Asset
 * entries. Asset registers itself through the static Instance, so Instance must be set before any
 * Asset is created.
 */
using System.Collections.Generic;
using System.Xml;
using EvteLio.TXEditor;
using UnityEngine;
using GarroTix.NetworkedCombatSystem.Model;
using Asset = EvteLio.TXEditor.Asset;

public class AssetsManager : MonoBehaviour {
    public GameObject[] NormalAssetsPrefabs;
    public GameObject[] SpecialAssetsPrefabs;
    private Dictionary<string, GameObject> assetPrefabs;

    public string DataPath = "Resources/Data/Assets";
    public string PrefabPath = "AssetPrefabs";

    public Dictionary<object, EvteLio.TXEditor.Asset> AssetsById = new Dictionary<object, EvteLio.TXEditor.Asset>();
    public List<EvteLio.TXEditor.Asset> AssetsByIndex = new List<EvteLio.TXEditor.Asset>();
    public static AssetsManager Instance { get; private set; }

    private void Awake() {
        Init();
    }

    public void Init() {
        Instance = this;

        // When SHModel.Instance exists, Init stops after setting Instance and builds no prefab
        // map.
        if (SHModel.Instance != null) return;
        
        assetPrefabs = new Dictionary<string, GameObject>();
        for (int i = 0; i < NormalAssetsPrefabs.Length; i++) {
            var asset = NormalAssetsPrefabs[i];
            // Dictionary.Add throws if a name is already present, and this check spans both prefab
            // arrays.
            assetPrefabs.Add(asset.name, asset);
        }

        foreach (var asset in SpecialAssetsPrefabs) {
            assetPrefabs.Add(asset.name, asset);
        }

        foreach (var asset in assetPrefabs) {
            var setup = asset.Value.GetComponent<EvteLio.SpaceHulk.TXEditor.AssetSetup>();
            if (setup != null) {
                setup.ToAsset();
            }
        }

        // Runs after the prefab map exists, because Asset.FromXML resolves prefabs through
        // GetPrefabByName; an id that is already known overwrites the fields AssetSetup set. Each
        // loaded object must be a TextAsset, or the cast throws.
        var dataFiles = Resources.LoadAll("data/Assets");
        for (int i = 0; i < dataFiles.Length; i++) {
            var xml = new XmlDocument();
            xml.LoadXml(((TextAsset)dataFiles[i]).text);
            Asset.FromXML(xml.DocumentElement);
        }
    }

    public GameObject GetPrefabByName(string name) {
        if (!assetPrefabs.ContainsKey(name)) {
            return null;
        }

        return assetPrefabs[name];
    }

    public Dictionary<string, GameObject> GetAssetsPrefabs() {
        return assetPrefabs;
    }

    protected void OnDestroy() {
        Instance = null;
    }
}
