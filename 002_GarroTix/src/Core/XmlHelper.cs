/*
 * Reads and writes XML attributes as typed values. GetAttribute finds the attribute and hands its
 * text to Parse, which reads enums by name ignoring case and converts anything else with
 * Convert.ChangeType in the invariant culture; SetAttribute writes values back with
 * Convert.ToString in that culture. Vector components are stored as x, y and z attributes, and a
 * missing one reads as 0.
 */
using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace GarroTix.Core
{
	/// <summary>
	/// Typed access to XML attributes (enums by name, numbers in the invariant culture) and the
	/// vector elements of level files.
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// Throws when the attribute is missing.
		/// </summary>
		public static T GetAttribute<T>(this XmlNode node, string name)
		{
			XmlAttribute attribute = node.Attributes[name];
			if (attribute == null)
			{
				throw new XmlException("Missing attribute " + name + " on " + node.Name);
			}
			return Parse<T>(attribute.Value);
		}

		/// <summary>
		/// A missing or empty attribute gives the default.
		/// </summary>
		public static T GetAttribute<T>(this XmlNode node, string name, T defaultValue)
		{
			// Attributes is null on nodes other than elements; such nodes also get the default.
			XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
			// An empty value counts as missing for every type but string: an empty attribute read
			// as int gives the default, read as string it gives an empty string.
			if (attribute == null || (attribute.Value.Length == 0 && typeof(T) != typeof(string)))
			{
				return defaultValue;
			}
			return Parse<T>(attribute.Value);
		}

		public static void SetAttribute<T>(XmlNode node, string name, T value)
		{
			XmlAttribute attribute = node.Attributes[name];
			if (attribute == null)
			{
				attribute = node.Attributes.Append(node.OwnerDocument.CreateAttribute(name));
			}
			attribute.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Unlike Vector3ToXml, the new element is returned unattached, and the caller appends it.
		/// </summary>
		public static XmlNode Vector2ToXml(Vector2 value, string name, XmlDocument doc)
		{
			XmlNode node = doc.CreateElement(name);
			SetAttribute(node, "x", value.x);
			SetAttribute(node, "y", value.y);
			return node;
		}

		public static Vector2 XmlToVector2(XmlNode node)
		{
			return new Vector2(node.GetAttribute<float>("x", 0f), node.GetAttribute<float>("y", 0f));
		}

		public static XmlNode Vector3ToXml(Vector3 value, string name, XmlNode parent)
		{
			XmlNode node = parent.AppendChild(parent.OwnerDocument.CreateElement(name));
			SetAttribute(node, "x", value.x);
			SetAttribute(node, "y", value.y);
			SetAttribute(node, "z", value.z);
			return node;
		}

		public static Vector3 XmlToVector3(XmlNode node)
		{
			return new Vector3(node.GetAttribute<float>("x", 0f), node.GetAttribute<float>("y", 0f), node.GetAttribute<float>("z", 0f));
		}

		private static T Parse<T>(string value)
		{
			if (typeof(T).IsEnum)
			{
				return (T)Enum.Parse(typeof(T), value, true);
			}
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
