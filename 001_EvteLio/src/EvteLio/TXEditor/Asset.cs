/*
 * Describes one placeable editor asset: its prefab, type, category, snapping, tag and sub-assets,
 * plus its selection state. Each instance adds itself to AssetsManager.Instance.AssetsByIndex when
 * it is built, and GetAssetFromId keeps one Asset per GUID in AssetsById, so AssetSetup.ToAsset
 * and FromXML update the same object for a given id. ToXMLNode and FromXML write and read an
 * "Asset" element with a nested SubAssets list.
 */
using System;
using System.Xml;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.TXEditor {
    public class Asset : ISelectable {
        public GameObject Prefab;
        public AssetType Type;
        public string Icon;
        public string Category;
        public bool CreateMeshCollider = true;
        public bool ShowTileMarker;
        public bool HideFromEndUser = true;
        public Vector2 Snapping = new Vector2(2, 2);
        public string Tag = "Model";
        public SceneAsset[] SubAssets = new SceneAsset[] {};

        /// <summary>
        /// Starts as a random GUID that is not entered in AssetsById until Id is assigned.
        /// </summary>
        private Guid _id = Guid.NewGuid();

        /// <summary>
        /// AssetsManager.Instance must be set, or construction throws NullReferenceException. The
        /// selection delegates are wired here to flip Selected, and their public setters let
        /// callers replace them.
        /// </summary>
        public Asset() {
            AssetsManager.Instance.AssetsByIndex.Add(this);
            OnSelected   =  OnSelectedHandler;
            OnDeselected = OnDeselectedHandler;
        }

        public string Name     { get; set; }
        public int    Quantity { get; set; }
        public bool   Selected { get; private set; }

        public void OnSelectedHandler() {
            Selected = true;
        }

        public void OnDeselectedHandler() {
            Selected = false;
        }

        /// <summary>
        /// Only GetAssetFromId assigns Id. The old key is removed first, so the map never holds
        /// this asset under a stale id, and the new key then points at this asset, replacing any
        /// entry already there. Example: new Asset {Id = g} runs the constructor with a random,
        /// unmapped _id, then maps g to the new asset.
        /// </summary>
        public Guid Id {
            get { return _id; }
            private set {
                if (AssetsManager.Instance.AssetsById.ContainsKey(_id)) {
                    AssetsManager.Instance.AssetsById.Remove(_id);
                }

                _id = value;
                if (AssetsManager.Instance.AssetsById.ContainsKey(_id)) {
                    AssetsManager.Instance.AssetsById[_id] = this;
                } else {
                    AssetsManager.Instance.AssetsById.Add(_id, this);
                }
            }
        }

        public Events.NoParams OnSelected { get; set; }
        public Events.NoParams OnDeselected { get; set; }

        public XmlNode ToXMLNode(XmlDocument doc) {
            var node  = doc.CreateNode(XmlNodeType.Element, "Asset", string.Empty);
            node.Attributes.Append(doc.CreateAttribute("id")).Value               = Id.ToString();
            node.Attributes.Append(doc.CreateAttribute("name")).Value             = Name;
            node.Attributes.Append(doc.CreateAttribute("type")).Value             = Type.ToString();
            node.Attributes.Append(doc.CreateAttribute("category")).Value         = Category;
            node.Attributes.Append(doc.CreateAttribute("quantity")).Value         = Quantity.ToString();
            node.Attributes.Append(doc.CreateAttribute("hideFromEndUser")).Value  = HideFromEndUser.ToString();
            node.Attributes.Append(doc.CreateAttribute("createMeshCollider")).Value = CreateMeshCollider.ToString();
            node.Attributes.Append(doc.CreateAttribute("icon")).Value             = Icon;
            // Only Snapping.x is written; FromXML restores it to both axes.
            node.Attributes.Append(doc.CreateAttribute("snapping")).Value         = Snapping.x.ToString();
            node.Attributes.Append(doc.CreateAttribute("showTileMarker")).Value   = ShowTileMarker.ToString();
            node.Attributes.Append(doc.CreateAttribute("tag")).Value              = Tag;
            // The prefab is saved by name, and FromXML resolves it through GetPrefabByName, which
            // returns null for an unknown name.
            if (Prefab != null) {
                node.Attributes.Append(doc.CreateAttribute("prefab")).Value = Prefab.name;
            } else {
                node.Attributes.Append(doc.CreateAttribute("prefab")).Value = string.Empty;
            }
            
            var sceneAssetsNode = doc.CreateElement("SubAssets");
            node.AppendChild(sceneAssetsNode);
            foreach (var assetObjRef in SubAssets) {
                sceneAssetsNode.AppendChild(assetObjRef.ToXMLNode(doc));
            }
            
            return node;
        }

        public static Asset FromXML(XmlNode node) {
            // The attributes id, name, type, category, quantity, hideFromEndUser,
            // createMeshCollider, icon and prefab are required: a missing one throws
            // NullReferenceException. The type must match an AssetType name, or Enum.Parse throws.
            var asset = GetAssetFromId(new Guid(node.Attributes["id"].Value));
            asset.Name                = node.Attributes["name"].Value;
            asset.Type                = (AssetType) Enum.Parse(typeof (AssetType), node.Attributes["type"].Value);
            asset.Category            = node.Attributes["category"].Value;
            asset.Quantity            = DataHelper.ParseInt(node.Attributes["quantity"].Value);
            // bool.Parse accepts the True/False text that ToXMLNode writes through bool.ToString.
            asset.HideFromEndUser     = bool.Parse(node.Attributes["hideFromEndUser"].Value);
            asset.CreateMeshCollider = bool.Parse(node.Attributes["createMeshCollider"].Value);
            asset.Icon                = node.Attributes["icon"].Value;
            asset.Prefab              = AssetsManager.Instance.GetPrefabByName(node.Attributes["prefab"].Value);
            // snapping, showTileMarker and tag are optional; when one is absent the asset keeps
            // its current value, except that a missing tag is recomputed from the type and
            // category.
            if (node.Attributes["snapping"] != null) {
                asset.Snapping.y = asset.Snapping.x = DataHelper.ParseFloat(node.Attributes["snapping"].Value);
            }
            if (node.Attributes["showTileMarker"] != null) {
                asset.ShowTileMarker = bool.Parse(node.Attributes["showTileMarker"].Value);
            }
            if (node.Attributes["tag"] != null) {
                asset.Tag = node.Attributes["tag"].Value;
            } else {
                switch (asset.Type) {
                    case AssetType.Markup:
                        if (asset.Category == "Obstruction") {
                            asset.Tag = "Obstruction";
                        } else {
                            asset.Tag = "Markup";
                        }
                        break;
                }
            }
            var assetNodes = node.SelectNodes("SubAssets/SceneAsset");
            // SubAssets is replaced on every load, and is empty when there are no
            // SubAssets/SceneAsset children.
            asset.SubAssets = new SceneAsset[assetNodes.Count];
            for (int i = 0; i < assetNodes.Count; i++) {
                asset.SubAssets[i] = SceneAsset.FromXML(assetNodes[i]);
            }

            return asset;
        }

        public static Asset GetAssetFromId(Guid id) {
            if (AssetsManager.Instance.AssetsById.ContainsKey(id)) {
                return AssetsManager.Instance.AssetsById[id];
            } else {
                // An unknown id creates and registers a new asset; a known id returns the existing
                // one unchanged.
                return new Asset {Id = id};
            }
        }
    }
}
