/*
 * Marks a player spawn point: Init keeps or generates an ID, registers it and tints the marker
 * child, and ToMetaXml extends the base Meta element with spawn attributes.
 */
using System.Xml;
using GarroTix.Core;
using EvteLio.TXEditor;
using EvteLio.MissionControlSystem;
using EvteLio.Helpers;
using UnityEngine;
using EvteLio.TXEditor.Commands;

public class SMSpawnpoint : SceneComponent
{
	public Color MarkerColor;

	protected override void beforeAwake()
	{
	}

	protected override void Init()
	{
		// if we don't have an ID set one and register us
		if (string.IsNullOrEmpty(this.ID))
		{
			this.ID = Manager.IDManager.GenerateUniqueName("SMSpawnpoint_", true);
		}
		Manager.IDManager.RegisterObject(this);

		Transform mtex = TransformHelper.FindChildRecursively(this.transform, "tform/Marker");
		mtex.GetComponent<Renderer>().material.color = MarkerColor;
	}

	public override XmlNode ToMetaXml(XmlNode node)
	{
		XmlNode metaData = base.ToMetaXml(node);

		// Type and Faction are fixed literals; only Layer varies, being read from the scene
		// manager's TempLayer at write time.
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Type")).Value = "PlayerSpawnMetadata";
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Layer")).Value = SceneManager.Instance.TempLayer;
		metaData.Attributes.Append(node.OwnerDocument.CreateAttribute("Faction")).Value = "Faction1";

		return metaData;
	}
}
