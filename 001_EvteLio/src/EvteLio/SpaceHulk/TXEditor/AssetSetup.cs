/*
 * Holds an asset's editor settings on its prefab and turns them into the shared Asset for its GUID
 * through ToAsset, which AssetsManager calls for each prefab. In play it can hide the prefab's
 * mesh geometry, and in the editor it fills in a GUID when none is set.
 */
using System;
using EvteLio.TXEditor;
using UnityEngine;

namespace EvteLio.SpaceHulk.TXEditor {
    public class AssetSetup : MonoBehaviour {
        public string DisplayName;
        public string UniqueID;
        public string Category;
        public bool   hideFromEndUser;
        public bool   ShowTileMarker;
        public bool   HideGeometryInGame;
        public AssetType Type   = AssetType.Section;
        public bool CreateMeshCollider = true;
        public string Icon = string.Empty;
        public float Snapping = 2;

        public EvteLio.TXEditor.Asset ToAsset() {
            // UniqueID must parse as a GUID, or new Guid throws; an already registered GUID
            // returns that same Asset, whose fields are then overwritten.
            var asset = EvteLio.TXEditor.Asset.GetAssetFromId(new Guid(UniqueID));
            asset.Name                 = DisplayName;
            asset.Type                 = Type;
            asset.Category             = Category;
            asset.Quantity             = 0;
            asset.HideFromEndUser      = hideFromEndUser;
            asset.CreateMeshCollider   = CreateMeshCollider;
            asset.Icon                 = Icon;
            asset.Prefab               = gameObject;
            // One snapping value is applied to both axes; Snapping is a field, so the Vector2 is
            // changed in place.
            asset.Snapping.y           = asset.Snapping.x = Snapping;
            asset.ShowTileMarker       = ShowTileMarker;
            // Markup assets get the tag Obstruction when their category is Obstruction and Markup
            // otherwise; other types keep their current Tag.
            switch (asset.Type) {
                case AssetType.Markup:
                    if (asset.Category == "Obstruction") {                        
                        asset.Tag = "Obstruction";
                    } else {
                        asset.Tag = "Markup";
                    }
                break;
            }
            return asset;
        }

        void OnDrawGizmosSelected() {
            // Runs while the object is selected in the scene view, so a new prefab gets a GUID
            // just by being selected.
            if (UniqueID == string.Empty) {
                UniqueID = Guid.NewGuid().ToString();
            }
        }

        void Start() {
            if (Manager.SceneManager == null) return;
            // Start does nothing without Manager.SceneManager; hiding only disables the renderers,
            // so colliders are left in place.
            if (HideGeometryInGame && Manager.SceneManager.IsInGame) {
                var renderers = GetComponentsInChildren<MeshRenderer>();
                foreach (var r in renderers) {
                    r.enabled = false;
                }
            }
        }
    }
}
