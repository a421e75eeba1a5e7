/*
 * Marks an AI spawn point. Init keeps or generates an ID and registers it, attaches a
 * GSEntryEntity to the mission-control level outside a running game, and tints both the marker and
 * its lurkPosition child. ToMetaXml copies the current tile, lurk offset and yaw into that entity
 * before writing it alongside a fixed set of spawn attributes. ToXml and FromXml save and restore
 * the entity for the editor.
 */
using System.Xml;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using EvteLio.TXEditor.Commands;
using GarroTix.Core;
using UnityEngine;

public class GSSpawnpoint : SceneComponent
{
	public Color MarkerColor;

	[SerializeField]
	private GSEntryEntity spawnEntity;

	protected override void beforeAwake()
	{
	}

	protected override void Init()
	{
		// if we don't have an ID set one and register us
		if (string.IsNullOrEmpty(this.ID))
		{
			this.ID = Manager.IDManager.GenerateUniqueName("GSSpawnpoint_", true);
		}
		Manager.IDManager.RegisterObject(this);

		if (!Manager.SceneManager.IsInGame)
		{
			if (spawnEntity == null || string.IsNullOrEmpty(spawnEntity.Name))
			{
				this.spawnEntity = new GSEntryEntity(this.ID);
			}

			// setspawn
			MissionControlEntity = this.spawnEntity;
			Manager.MissionControlManager.Level.AddChild(MissionControlEntity);
		}

		Transform mtex = TransformHelper.FindChildRecursively(this.transform, "tform/Marker");
		mtex.GetComponent<Renderer>().material.color = MarkerColor;

		Transform mlurk = TransformHelper.FindChildRecursively(this.transform, "lurkPosition");
		mlurk.GetComponent<Renderer>().material.color = MarkerColor;
	}

	public override XmlNode ToMetaXml(XmlNode node)
	{
		XmlNode metaData = base.ToMetaXml(node);

		Transform lurkPosition = TransformHelper.FindChildRecursively(this.transform, "lurkPosition");
		// This is the world-space vector from the spawn point to its lurk child; with the spawn at
		// (10,0,4) and the child at (12,0,4), the offset is (2,0,0).
		Vector3 lurkOffset = lurkPosition.position - transform.position;

		// These assignments change spawnEntity itself, so its TileId, LurkOffset and Rotation
		// match the transform only after this method has run.
		this.spawnEntity.TileId = SceneManager.Instance.GetTileIdByRealWorldPosition(transform.position);
		this.spawnEntity.LurkOffset = lurkOffset;
		this.spawnEntity.Rotation = this.transform.eulerAngles.y;

		this.spawnEntity.ToXml(metaData);

		// Apart from Layer, which takes the scene manager's TempLayer, the remaining attributes
		// are fixed literals.
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Type")).Value = "AISpawnMetadata";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Layer")).Value = SceneManager.Instance.TempLayer;
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("State")).Value = "Hunt";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Proficiency")).Value = string.Empty;
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Points")).Value = "65";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("SpawnFirst")).Value = "True";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("SpawnGame")).Value = "False";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("MinSpawnTurn")).Value = "2";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("MaxSpawnTurn")).Value = "4";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Faction")).Value = "Faction2";

		return metaData;
	}

	public override XmlNode ToXml(XmlDocument doc)
	{
		XmlNode metaData = base.ToXml(doc);
		this.spawnEntity.ToXml(metaData);
		return metaData;
	}

	public override void FromXml(XmlNode data)
	{
		base.FromXml(data);
		// base.FromXml must run first because the entity is built from the ID it reads.
		this.spawnEntity = new GSEntryEntity(this.ID);
		this.spawnEntity.FromXml(data);
	}
}
