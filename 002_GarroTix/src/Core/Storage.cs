using System.Xml;
using UnityEngine;

namespace GarroTix.Core
{
	/// <summary>
	/// Loads the XML data files shipped under the game's Resources.
	/// </summary>
	public static class Storage
	{
		/// <summary>
		/// Returns null when no such resource exists.
		/// </summary>
		public static XmlDocument LoadXmlResource(string path)
		{
			TextAsset asset = Resources.Load(path) as TextAsset;
			if (asset == null)
			{
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(asset.text);
			return doc;
		}
	}
}
