using System;
using System.Collections.Generic;

namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Named node of the mission control entity tree. Children are kept by name; a child is reached
	/// by a dotted path such as "SpaceMarines.ExitCount". Nothing is saved unless IsSerializable is
	/// set; the manager saves each serializable entity under its own path.
	/// </summary>
	[Serializable]
	public class Entity : IEntity
	{
		public delegate IEntity CustomGetChildDelegate(string path);

		/// <summary>
		/// When set, GetChild hands the whole path to this method instead of looking at the children.
		/// </summary>
		public CustomGetChildDelegate CustomGetChildMethod;

		protected Dictionary<string, IEntity> children = new Dictionary<string, IEntity>();

		public Entity(string name)
		{
			Name = name;
			Visible = true;
			IsSerializable = false;
		}

		public string Name { get; set; }

		/// <summary>
		/// Dotted path from the root, e.g. "Level.Zone_1.Enabled"; a root's path is its name.
		/// </summary>
		public string Path
		{
			get
			{
				if (Parent == null)
					return Name;

				return Parent.Path + "." + Name;
			}
		}

		public IEntity Parent { get; set; }

		public IEntity Root
		{
			get
			{
				if (Parent == null)
					return this;

				return Parent.Root;
			}
		}

		public bool Visible { get; set; }

		public virtual string Description { get; set; }

		public bool IsSerializable { get; set; }

		/// <summary>
		/// Looks the first dot-separated segment up among the children and hands the rest of the path
		/// to that child. Returns null when no child matches.
		/// </summary>
		public virtual IEntity GetChild(string path)
		{
			if (CustomGetChildMethod != null)
				return CustomGetChildMethod(path);

			int firstDotPosition = path.IndexOf('.');
			string firstChild = path;

			if (firstDotPosition > 0)
				firstChild = path.Substring(0, firstDotPosition).Trim();

			IEntity child;
			if (!children.TryGetValue(firstChild, out child))
				return null;

			if (firstDotPosition > 0)
				return child.GetChild(path.Substring(firstDotPosition + 1));

			return child;
		}

		/// <summary>
		/// Adds the entity under its name and makes this entity its parent. A second child of the
		/// same name throws, as root entities do in the manager.
		/// </summary>
		public IEntity AddChild(IEntity entity)
		{
			children.Add(entity.Name, entity);
			entity.Parent = this;
			return entity;
		}

		public IEntity RemoveChild(IEntity entity)
		{
			if (children.Remove(entity.Name))
				entity.Parent = null;

			return entity;
		}

		public Dictionary<string, IEntity> GetChildren()
		{
			return children;
		}

		/// <summary>
		/// Finds the entity at the path below this one, creating plain entities for any missing part.
		/// </summary>
		public Entity FindOrCreatePath(string path)
		{
			int dotIndex = path.IndexOf('.');

			string childName = path;
			string subPath = string.Empty;

			if (dotIndex >= 1)
			{
				childName = path.Substring(0, dotIndex);
				subPath = path.Substring(dotIndex + 1);
			}

			Entity child;
			if (children.ContainsKey(childName))
			{
				child = (Entity)children[childName];
			}
			else
			{
				child = new Entity(childName);
				AddChild(child);
			}

			if (subPath == string.Empty)
				return child;

			return child.FindOrCreatePath(subPath);
		}

		/// <summary>
		/// Returns baseName when no child has that name, otherwise baseName with the first free number
		/// appended ("Zone", "Zone1", "Zone2", ...).
		/// </summary>
		public string CreateUniqueName(string baseName)
		{
			string name = baseName;
			int postfix = 1;

			while (children.ContainsKey(name))
			{
				name = baseName + postfix;
				postfix++;
			}

			return name;
		}

		/// <summary>
		/// A plain entity holds no data of its own, so it returns null and is not written to the save;
		/// its children are saved under their own paths.
		/// </summary>
		public virtual List<object> Serialize()
		{
			return null;
		}

		public virtual void Deserialize(List<object> data)
		{
		}
	}
}
