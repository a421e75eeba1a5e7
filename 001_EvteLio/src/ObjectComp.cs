/*
 * Writes a placed object as a model XML element carrying its ObjectId and the tile under its
 * position; ToMetaXml returns null, so no meta data is produced.
 */
using System.Xml;
using GarroTix.Core;
using System;
using UnityEngine;
using EvteLio.TXEditor;
using EvteLio.MissionControlSystem;
using EvteLio.Helpers;
using EvteLio.TXEditor.Commands;

public class ObjectComp : SceneComponent
{
	public string ObjectId = "Chalice";

	public override XmlNode ToModelXml(XmlDocument doc)
	{
		XmlNode modelData = doc.CreateNode(XmlNodeType.Element, "object", string.Empty);
		XmlHelper.SetAttribute(modelData, "type", "Object");
		XmlHelper.SetAttribute(modelData, "ObjectId", this.ObjectId);
		XmlHelper.SetAttribute(modelData, "TileId", SceneManager.Instance.GetTileIdByRealWorldPosition(transform.position));
		return modelData;
	}

	public override XmlNode ToMetaXml(XmlNode node)
	{
		return null;
	}
}
