/*
 * Marks this tile in meta XML as an air duct with b set to false, and returns null.
 */
using System.Xml;
using GarroTix.Core;

public class AirDuctTileComp : SceneComponent {
    public override XmlNode ToMetaXml(XmlNode node) {
        XmlHelper.SetAttribute(node, "b", false.ToString());
        XmlHelper.SetAttribute(node, "airDuct", true.ToString());
        return null;
    }
}
