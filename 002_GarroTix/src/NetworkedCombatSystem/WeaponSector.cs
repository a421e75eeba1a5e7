using System;
using System.Runtime.Serialization;
using System.Xml;
using GarroTix.Core;

namespace GarroTix.NetworkedCombatSystem
{
	[Serializable]
	public class WeaponSector : ISerializable
	{
		protected WeaponSector(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
		}

		/// <summary>
		/// Defines weapon sector angle
		/// </summary>
		/// <param name="angle"></param>
		public WeaponSector(int angle)
		{
			this.angle = angle;
		}

		/// <summary>
		/// XML Constructor
		/// </summary>
		/// <param name="node"></param>
		public WeaponSector(XmlNode node)
		{
			if (node != null)
			{
				// A node without an angle attribute throws here.
				this.angle = DataHelper.ParseDouble(node.Attributes["angle"].Value);
			}
			else
			{
				this.angle = 0;
			}
		}

		/// <summary>
		/// Serialization logic, nop when not used in online game
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
		}

		/// <summary>
		/// Cut angle value
		/// </summary>
		public double MaxAngle
		{
			// The sector is centered on the facing: a 90 angle spans -45 to 45.
			get { return angle / 2.0; }
		}

		public double MinAngle
		{
			get { return -1.0 * angle / 2.0; }
		}

		public override string ToString()
		{
			return "WeaponSector: " + angle.ToString();
		}

		private double angle = 0;

	}
}
