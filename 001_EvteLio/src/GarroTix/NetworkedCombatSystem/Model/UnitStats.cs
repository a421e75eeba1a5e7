using System.Collections.Generic;
using System.Xml;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// The stats of a unit type, read from the attributes of its Stats element: "true"/"false"
	/// become bools, whole numbers ints, anything else stays a string.
	/// </summary>
	public class UnitStats
	{
		private Dictionary<string, object> values = new Dictionary<string, object>();

		public UnitStats(XmlNode node)
		{
			ReadStats(node, values);
		}

		/// <summary>
		/// Null when the unit type lacks the stat.
		/// </summary>
		public object GetValue(string name)
		{
			object value;
			values.TryGetValue(name, out value);
			return value;
		}

		public bool GetBoolValue(string name)
		{
			object value = GetValue(name);
			return value is bool && (bool)value;
		}

		public static void ReadStats(XmlNode node, Dictionary<string, object> stats)
		{
			if (node == null)
			{
				return;
			}
			foreach (XmlAttribute attribute in node.Attributes)
			{
				bool b;
				int i;
				if (bool.TryParse(attribute.Value, out b))
				{
					stats[attribute.Name] = b;
				}
				else if (int.TryParse(attribute.Value, out i))
				{
					stats[attribute.Name] = i;
				}
				else
				{
					stats[attribute.Name] = attribute.Value;
				}
			}
		}
	}
}
