/*
 * An item that can sit in an ObjectContainer and keeps a back-reference to it, which
 * ObjectContainer.Add sets. Through that reference GetUnit reaches the unit holding the container.
 * Activate and GetAvailableTiles are hooks for subclasses, and Clone copies the item through
 * ObjectCopier.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
	[Serializable]
	public class UnitItem : ISerializable
	{
		#region Defaults

		public UnitItem()
		{
		}

		protected UnitItem(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
		}

		#endregion

		#region Getters/Setters

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public ObjectContainer Container
		{
			get { return container; }
		}

		#endregion

		#region Data Processing

		/// <summary>
		/// Called by ObjectContainer.Add. Remove(UnitItem) leaves this reference in place; only
		/// Remove(string id) calls RemoveContainer.
		/// </summary>
		public void AssignContainer(ObjectContainer cont)
		{
			container = cont;
		}

		public void RemoveContainer()
		{
			container = null;
		}

		/// <summary>
		/// Common logic to re-use GetUnit call
		/// </summary>
		/// <returns></returns>
		public GameUnit GetUnit()
		{
			// Null when the item has no container, and also when the container's holder is not a
			// GameUnit.
			if (container == null)
			{
				return null;
			}

			return container.Holder as GameUnit;
		}

		/// <summary>
		/// Activates object on specific tile
		/// </summary>
		/// <param name="tile"></param>
		/// <returns></returns>
		public virtual bool Activate(TileModel tile, out object result, params object[] specialArguments)
		{
			// By default nothing happens: result is null and false is returned.
			result = null;
			return false;
		}

		/// <summary>
		/// Gets tiles available for use
		/// </summary>
		public virtual ArrayList GetAvailableTiles()
		{
			return new ArrayList();
		}

		#endregion

		#region Processors

		/// <summary>
		/// Makes clone of this unit item into new instance
		/// </summary>
		/// <returns></returns>
		public UnitItem Clone()
		{
			return ObjectCopier.Clone<UnitItem>(this);
		}

		#endregion

		#region Fields

		protected string id;

		protected string name;

		protected string description;

		protected ObjectContainer container;

		#endregion
	}
}
