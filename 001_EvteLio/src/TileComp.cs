/*
 * Edits the given meta node in place: b becomes False, and in one specific level file, tiles with
 * negative x get floorIndex 1. It returns null rather than a new element.
 */
using System.Xml;
using GarroTix.Core;
using UnityEngine;
using EvteLio.TXEditor;

public class TileComp : SceneComponent
{
	public override XmlNode ToMetaXml(XmlNode node)
	{
		node.Attributes["b"].Value = bool.FalseString;
		// HACK: Specify the floor index
		if (SceneManager.Instance.SceneName == "Resources/Data/Levels/SinOfDamnation/Mission 12.xml")
		{
			if (this.transform.position.x < 0)
				XmlHelper.SetAttribute(node, "floorIndex", 1);
		}
		return null;
	}
}
