using System;
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using UnityEngine;

namespace EvteLio.TXEditor
{
	/// <summary>
	/// A placed instance of an Asset. Offset and Rotation are kept here while the asset is not in
	/// the scene; once placed they are read from and written to its container.
	/// </summary>
	public class SceneAsset : ISelectable
	{
		public Asset Asset { get; private set; }

		private Vector3 offset = Vector3.zero;
		private Quaternion rotation = Quaternion.identity;
		private SceneAssetContainer container;

		public SceneAsset(Asset asset)
		{
			Asset = asset;
			OnSelected = new Events.NoParams(() => { });
			OnDeselected = new Events.NoParams(() => { });
		}

		public Events.NoParams OnSelected { get; set; }
		public Events.NoParams OnDeselected { get; set; }

		/// <summary>
		/// Position relative to the parent of the container (the scene container once placed).
		/// </summary>
		public Vector3 Offset
		{
			get
			{
				if (container != null)
				{
					return container.transform.localPosition;
				}
				return offset;
			}
			set
			{
				offset = value;
				if (container != null)
				{
					container.transform.localPosition = value;
				}
			}
		}

		public Quaternion Rotation
		{
			get
			{
				if (container != null)
				{
					return container.transform.localRotation;
				}
				return rotation;
			}
			set
			{
				rotation = value;
				if (container != null)
				{
					container.transform.localRotation = value;
				}
			}
		}

		/// <summary>
		/// Null while the asset is not in the scene.
		/// </summary>
		public SceneAssetContainer GetContainer()
		{
			return container;
		}

		/// <summary>
		/// Builds the container with the asset's prefab and sub assets under the scene container, or,
		/// when it already exists, moves it back there keeping its world position.
		/// </summary>
		public void PutToScene()
		{
			if (container != null)
			{
				container.transform.parent = SceneManager.Instance.SceneContainer;
				return;
			}

			GameObject go = BuildContent(Asset);
			go.transform.parent = SceneManager.Instance.SceneContainer;
			go.transform.localPosition = offset;
			go.transform.localRotation = rotation;

			container = go.AddComponent<SceneAssetContainer>();
			container.SceneAsset = this;
		}

		public void RemoveFromScene()
		{
			if (container == null)
			{
				return;
			}

			offset = container.transform.localPosition;
			rotation = container.transform.localRotation;

			// Destroyed at once, so the components are unregistered before anything is placed again.
			UnityEngine.Object.DestroyImmediate(container.gameObject);
			container = null;
		}

		/// <summary>
		/// A placed copy at the same offset and rotation. The editable components take the state of
		/// the originals, without joining their links.
		/// </summary>
		public SceneAsset Clone()
		{
			SceneAsset clone = new SceneAsset(Asset);
			clone.Offset = Offset;
			clone.Rotation = Rotation;
			clone.PutToScene();

			SceneComponent[] source = GetComponents();
			SceneComponent[] target = clone.GetComponents();
			for (int i = 0; i < source.Length && i < target.Length; i++)
			{
				IEditableComponent from = source[i] as IEditableComponent;
				IEditableComponent to = target[i] as IEditableComponent;
				if (from != null && to != null)
				{
					Dictionary<string, object> state = from.GetComponentState();
					state.Remove("Linked");
					to.SetComponentState(state, false);
				}
			}

			return clone;
		}

		/// <summary>
		/// Links each editable component to the matching component of the source asset.
		/// </summary>
		public void LinkToComponents(SceneAsset source)
		{
			SceneComponent[] from = source.GetComponents();
			SceneComponent[] to = GetComponents();
			for (int i = 0; i < from.Length && i < to.Length; i++)
			{
				if (from[i] is IEditableComponent && to[i] is IEditableComponent)
				{
					to[i].LinkTo(from[i] as IEditableComponent);
				}
			}
		}

		private SceneComponent[] GetComponents()
		{
			if (container == null)
			{
				return new SceneComponent[] { };
			}
			return container.GetComponentsInChildren<SceneComponent>();
		}

		/// <summary>
		/// The placed object of an asset: an instance of its prefab (an empty object without one),
		/// with an object per sub asset below it. Components on the instance itself have the empty
		/// transform path, so they are found again however they rename their object.
		/// </summary>
		private static GameObject BuildContent(Asset asset)
		{
			GameObject go;
			if (asset.Prefab != null)
			{
				go = (GameObject)UnityEngine.Object.Instantiate(asset.Prefab);

				if (asset.CreateMeshCollider)
				{
					foreach (MeshFilter filter in go.GetComponentsInChildren<MeshFilter>())
					{
						if (filter.GetComponent<Collider>() == null)
						{
							filter.gameObject.AddComponent<MeshCollider>();
						}
					}
				}

				// Tagged for SceneManager.SetVisibilityByTag, and shown as the filter currently says.
				bool visible;
				if (!SceneManager.Instance.TagFilter.TryGetValue(asset.Tag, out visible))
				{
					visible = true;
				}
				foreach (Renderer rend in go.GetComponentsInChildren<Renderer>())
				{
					rend.gameObject.tag = "Editor" + asset.Tag;
					rend.enabled = visible;
				}
				foreach (Collider col in go.GetComponentsInChildren<Collider>())
				{
					col.gameObject.tag = "Editor" + asset.Tag;
					col.enabled = visible;
				}
			}
			else
			{
				go = new GameObject();
			}
			go.name = asset.Name;

			foreach (SceneAsset subAsset in asset.SubAssets)
			{
				GameObject part = BuildContent(subAsset.Asset);
				part.transform.parent = go.transform;
				part.transform.localPosition = subAsset.Offset;
				part.transform.localRotation = subAsset.Rotation;
			}
			return go;
		}

		/// <summary>
		/// Writes the asset id, offset, rotation and, when placed, the data of every scene component
		/// with its transform path inside the container.
		/// </summary>
		public XmlNode ToXMLNode(XmlDocument doc)
		{
			XmlNode node = doc.CreateElement("SceneAsset");
			XmlHelper.SetAttribute(node, "assetId", Asset.Id.ToString());
			XmlHelper.Vector3ToXml(Offset, "Offset", node);
			XmlHelper.Vector3ToXml(Rotation.eulerAngles, "Rotation", node);

			XmlNode componentData = node.AppendChild(doc.CreateElement("ComponentData"));
			foreach (SceneComponent sceneComponent in GetComponents())
			{
				XmlNode data = sceneComponent.ToXml(doc);
				if (data != null)
				{
					XmlHelper.SetAttribute(data, "transformPath", sceneComponent.TransformPath);
					componentData.AppendChild(data);
				}
			}

			return node;
		}

		/// <summary>
		/// Reads the asset reference, offset and rotation; the component data is applied by the
		/// caller once the asset is placed.
		/// </summary>
		public static SceneAsset FromXML(XmlNode node)
		{
			SceneAsset sceneAsset = new SceneAsset(Asset.GetAssetFromId(new Guid(node.Attributes["assetId"].Value)));

			XmlNode offsetNode = node.SelectSingleNode("Offset");
			if (offsetNode != null)
			{
				sceneAsset.Offset = XmlHelper.XmlToVector3(offsetNode);
			}

			XmlNode rotationNode = node.SelectSingleNode("Rotation");
			if (rotationNode != null)
			{
				sceneAsset.Rotation = Quaternion.Euler(XmlHelper.XmlToVector3(rotationNode));
			}

			return sceneAsset;
		}
	}
}
