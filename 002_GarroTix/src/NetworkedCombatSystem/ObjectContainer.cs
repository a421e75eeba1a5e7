using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem
{
	/// <summary>
	/// Holds items in a list plus an index by item Id; the same Id may occur many times, each kept
	/// in the group.
	/// </summary>
	[Serializable]
	public class ObjectContainer : ISerializable
	{
		#region Defaults

		public ObjectContainer()
		{
		}

		public ObjectContainer(string name)
		{
			SetName(name);
		}

		protected ObjectContainer(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Deserialize(this, info, context);
			// The list and index are written by name, so both must be read back under the same
			// keys.
			objects = SerializationHelper.DeserializeList<UnitItem>(info, "objects");
			groupedObjects = SerializationHelper.DeserializeDictionaryList<string, UnitItem>(info, "groupedObjects");
		}

		/// <summary>
		/// Serialization logic, nop when not used in online game
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializationHelper.Serialize(this, info, context);
			SerializationHelper.SerializeList<UnitItem>(info, "objects", objects);
			SerializationHelper.SerializeDictionaryList<string, UnitItem>(info, "groupedObjects", groupedObjects);
		}

		public void SetName(string name)
		{
			this.name = name;
		}

		#endregion

		#region Getters/Setters

		/// <summary>
		/// if TRUE, then all units could access this container.
		/// No check is performed during script execution,
		/// so you should control this manually using scripting system.
		/// </summary>
		public bool AllowGlobal
		{
			get { return allowGlobal; }
			set { allowGlobal = value; }
		}

		public List<UnitItem> Objects
		{
			get { return objects; }
		}

		public Dictionary<string, List<UnitItem>> GroupedObjects
		{
			get { return groupedObjects; }
		}

		public IContainerHolder Holder
		{
			get { return holder; }
		}

		public string Name
		{
			get
			{
				if (Holder == null)
				{
					return name;
				}
				// A held container reports the holder's name, hiding its own name.
				return Holder.Name;
			}
		}

		public string OwnName
		{
			get { return name; }
		}

		#endregion

		#region Data Processing

		public void Add(UnitItem obj)
		{
			// Duplicates are by reference; a different item with the same Id is still added.
			if (!objects.Contains(obj))
			{
				objects.Add(obj);
				AddGroupedLink(obj);
				obj.AssignContainer(this);
			}
		}

		public void Remove(UnitItem obj)
		{
			// Unlike Remove by id, this keeps the item's container link.
			objects.Remove(obj);
			RemoveGroupedLink(obj);
		}

		public void Remove(string id)
		{
			UnitItem obj = GetObject(id);
			if (obj != null)
			{
				Remove(obj);
				obj.RemoveContainer();
			}
		}

		public void Assign(IContainerHolder holder)
		{
			this.holder = holder;
		}

		public void Unasign()
		{
			holder = null;
		}

		#endregion

		#region Internal logic

		void RecreateGroupedObjects()
		{
			groupedObjects.Clear();
			foreach (UnitItem obj in objects)
			{
				AddGroupedLink(obj);
			}
		}


		void AddGroupedLink(UnitItem obj)
		{
			List<UnitItem> group = null;
			if (!groupedObjects.ContainsKey(obj.Id))
			{
				group = new List<UnitItem>();
				groupedObjects[obj.Id] = group;
			}
			else
			{
				group = groupedObjects[obj.Id];
			}
			group.Add(obj);
		}

		void RemoveGroupedLink(UnitItem obj)
		{
			// Empty groups stay as keys, which is why GetObject and GetGroupedObjectsCount check
			// for Count 0.
			if (groupedObjects.ContainsKey(obj.Id))
			{
				List<UnitItem> group = groupedObjects[obj.Id];
				group.Remove(obj);
			}
		}

		#endregion

		#region Main logic

		/// <summary>
		/// Copies this container (including objects) into new one instance
		/// </summary>
		/// <returns></returns>
		public ObjectContainer Clone()
		{
			ObjectContainer cont = new ObjectContainer();
			foreach (UnitItem obj in objects)
			{
				// Add already fills the index, so RecreateGroupedObjects rebuilds it once more
				// from the list.
				cont.Add(obj.Clone());
			}
			cont.RecreateGroupedObjects();
			cont.Assign(Holder);
			return cont;
		}

		/// <summary>
		/// Gets first item corresponding to required Id from container exclusively
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public UnitItem GetObject(string id)
		{
			if (!groupedObjects.ContainsKey(id))
			{
				return null;
			}

			if (groupedObjects[id].Count == 0)
			{
				return null;
			}

			return groupedObjects[id][0];
		}

		/// <summary>
		/// Helper method to get unit this container is assigned to (if any)
		/// </summary>
		/// <returns></returns>
		public GameUnit GetUnit()
		{
			return holder as GameUnit;
		}

		/// <summary>
		/// Determines if container is empty (no objects in there)
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty()
		{
			return objects.Count == 0;
		}

		/// <summary>
		/// Gets number of objects placed in this container (exclusively)
		/// </summary>
		/// <returns></returns>
		public int GetGroupedObjectsCount()
		{
			// Counts distinct Ids, not items: three arrows and one sword count as 2.
			int result = 0;
			foreach (string key in groupedObjects.Keys)
			{
				if (groupedObjects[key].Count == 0)
				{
					continue;
				}
				result++;
			}
			return result;
		}

		/// <summary>
		/// Moves object from this container to another
		/// </summary>		
		/// <param name="anotherContainer"></param>
		/// <param name="id"></param>
		public void MoveTo(ObjectContainer anotherContainer, string id)
		{
			UnitItem item = GetObject(id);
			if (item == null)
			{
				return;
			}

			MoveTo(anotherContainer, item);
		}

		/// <summary>
		/// Move object from this container to another
		/// </summary>
		/// <param name="anotherContainer"></param>
		/// <param name="obj"></param>
		public void MoveTo(ObjectContainer anotherContainer, UnitItem obj)
		{
			// The item is moved, not copied; Add in the target sets its container link.
			Remove(obj);
			anotherContainer.Add(obj);
		}

		/// <summary>
		/// Joins all objects from anotherContainer to this container exclusively
		/// </summary>
		/// <param name="anotherContainer"></param>
		public void JoinFrom(ObjectContainer anotherContainer)
		{
			foreach (UnitItem obj in anotherContainer.objects)
			{
				Add(obj);
			}
		}

		public static ObjectContainer operator -(ObjectContainer cont1, ObjectContainer cont2)
		{
			ObjectContainer result = cont1.Clone();

			foreach (UnitItem obj in cont2.objects)
			{
				// Removes one item per entry in cont2 by Id, so two same-Id entries in cont2
				// remove two items.
				result.Remove(obj.Id);
			}

			return result;
		}

		#endregion

		#region Fields

		IContainerHolder holder = null;

		/// <summary>
		/// Allow this container be accessible from any unit
		/// </summary>
		[NonSerialized]
		bool allowGlobal = false;

		[CustomSerialized]
		List<UnitItem> objects = new List<UnitItem>();

		[CustomSerialized]
		Dictionary<string, List<UnitItem>> groupedObjects = new Dictionary<string, List<UnitItem>>();

		string name = string.Empty;

		#endregion
	}
}
