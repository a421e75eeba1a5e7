using System;
using System.Collections.Generic;
using System.Xml;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.Model;

namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Main manager handling Mission control flow.
	/// </summary>
	public class MissionControlManager
	{
		public enum GameWinStates { None, SpaceMarines, Tyranids, Draw }

		// Instance of manager
		private static MissionControlManager instance;

		public Entity Level;
		public Entity SpaceMarines;
		public Entity Objects;
		public IEntity CurrentEntity;

		private Dictionary<string, Entity> entityRoot;

		private List<Trigger> onMissionStart = new List<Trigger>();
		private List<Trigger> onSpaceMarineTurnStart = new List<Trigger>();
		private List<Trigger> onTyranidTurnStart = new List<Trigger>();
		private List<Trigger> onTurnsEnd = new List<Trigger>();
		private List<Trigger> onAfterAction = new List<Trigger>();
		private List<Trigger> onMove = new List<Trigger>();
		private List<EntityValue> specialEntityValues;

		private GameWinStates gameWinState;

		private MissionControlManager()
		{}

		/// <summary>
		/// Should we change the game win state? Is it an intermediary value? 
		/// </summary>
		public GameWinStates GameWinState
		{
			get
			{
				return gameWinState;
			}
			set
			{
				gameWinState = value;
			}
		}

		/// <summary>
		/// Static instance of the manager.
		/// </summary>
		public static MissionControlManager Instance
		{
			get
			{
				if (instance == null)
				{
					// Callers that use Instance before Initialize, or after CleanUp, get null and
					// must check for it.
					Debugger.LogError(DebugCategory.MissionLoading, "ControlManager not initialized yet!");
					return null;
				}
				return instance;
			}
		}

		/// <summary>
		/// Executes all triggers of the specified type in order based on priority.
		/// </summary>
		/// <param name="type">Type of execution event.</param>
		public void ExecuteTrigger(TriggerType type)
		{
			
			List<Trigger> triggers;

			switch (type)
			{
				case TriggerType.OnMissionStart:
					triggers = onMissionStart;
					break;
				case TriggerType.OnAfterAction:
					triggers = onAfterAction;
					break;
				case TriggerType.OnSpaceMarineTurnStart:
					triggers = onSpaceMarineTurnStart;
					break;
				case TriggerType.OnTyranidTurnStart:
					triggers = onTyranidTurnStart;
					break;
				case TriggerType.OnMove:
					triggers = onMove;
					break;
				default:
					// Any type not listed, including OnTurnsEnd, uses the turns-end list.
					triggers = onTurnsEnd;
					break;
			}

			foreach (Trigger trigger in triggers)
			{
				// Once a win state is set, the remaining triggers for this event are skipped.
				if (GameWinState != GameWinStates.None)
				{
					return;
				}

				if (trigger.Enabled)
				{
					// Set before Execute so trigger code can read which entity it belongs to.
					CurrentEntity = trigger.MissionControlEntity;
					try
					{
						trigger.Execute();
					}
					catch (Exception ex)
					{
						// One failing trigger is logged and the rest still run.
						Debugger.LogError("ExecuteTrigger => " + ex);
					}
				}
			}
		}

		/// <summary>
		/// For current level. Initializes all essential entities and structures.
		/// </summary>
		public static void Initialize()
		{
			// Replaces any earlier manager, with all of its entities and triggers.
			instance = new MissionControlManager();

			instance.InternalInit();
		}

		private void InternalInit()
		{
			GameWinState = GameWinStates.None;

			entityRoot = new Dictionary<string, Entity>();
			onMissionStart = new List<Trigger>();
			onTurnsEnd = new List<Trigger>();
			onTyranidTurnStart = new List<Trigger>();
			onSpaceMarineTurnStart = new List<Trigger>();
			onAfterAction = new List<Trigger>();
			onMove = new List<Trigger>();
			specialEntityValues = new List<EntityValue>();

			MCMEntityInitialization.Initialize();
		}

		/// <summary>
		/// Cleans up MissionControlManager, do this after each level, so no old datastructures are left hanging.
		/// </summary>
		public void CleanUp()
		{
			Debugger.LogInfo(DebugCategory.MissionLoading, "MissionControlManager cleaned up.");
			specialEntityValues = null;
			// After this, Instance returns null and logs an error until Initialize runs again.
			instance = null;
		}

		/// <summary>
		/// Add new <see cref="Entity"/> to the <see cref="Entity"/> tree. Added <see cref="Entity"/>
		/// becomes accessible to millions of triggers and so far unknown number of other scripting inovcation options.
		/// </summary>
		/// <param name="entity"><see cref="Entity"/> with properly formated name. (It has to be name.subname.subsubname)</param>
		public void AddRootEntity(Entity entity)
		{
			// Dictionary.Add throws on a duplicate root name.
			entityRoot.Add(entity.Name, entity);
		}

		/// <summary>
		/// Access any sort of entity specified by path in retrun. (For example MissionControlManager.Instance.GetEntity("c_section.c1"))
		/// </summary>
		/// <param name="path">Path to the specific <see cref="IEntity"/> entitiy. Just like for files, path is specified in uri string.</param>
		/// <returns><see cref="IEntity"/> at specified path. NULL if <see cref="IEntity"/> does not exist.</returns>
		public IEntity GetEntity(string path)
		{
			int firstDotIndex = path.IndexOf('.');

			Entity root = null;

			try
			{
				if (firstDotIndex < 0)
				{
					// No subentities, just root
					if (Debugger.GetCategoryLogLevel(DebugCategory.TRIGGERS) == LogLevel.DEBUG
						&& !entityRoot.ContainsKey(path))
					{
						Debugger.LogError(DebugCategory.TRIGGERS, "Entity does not exists at path: " + path);
						return null;
					}
					root = entityRoot[path];
				}
				else
				{
					// There are subentities
					string rootName = path.Substring(0, firstDotIndex);
					if (Debugger.GetCategoryLogLevel(DebugCategory.TRIGGERS) == LogLevel.DEBUG
						&& !entityRoot.ContainsKey(rootName))
					{
						Debugger.LogError(DebugCategory.TRIGGERS, "Entity does not exists at path: " + rootName);
						return null;
					}
					root = entityRoot[path.Substring(0, firstDotIndex)];
				}

				if (root != null)
				{
					// Root has no subentities
					if (firstDotIndex < 0)
						return root;
					// Return the entity at path
					return root.GetChild(path.Substring(firstDotIndex + 1));
				}
				else
				{
					// this should probably not happen. Just to be safe.
					Debugger.LogError("Trying to get unknown Entity : " + path + ". Root does not exist!");
				}
			}
			catch (Exception ex)
			{
				Debugger.LogError("MissionControlManager:GetEntity => " + path + " - " + firstDotIndex + "\n" + ex);
			}

			return null;
		}

		/// <summary>
		/// Finds entity at path if it exists. If it does not exit, it creates entities along the path and returns the new entity.
		/// </summary>
		/// <param name="path">Path to the entity</param>
		/// <returns>Entity at path</returns>
		public Entity FindOrCreatePath(string path)
		{
			int dotIndex = path.IndexOf('.');

			string rootEntityPath;
			string subPath = string.Empty;

			// dotIndex < 1 also covers a path that begins with a dot, which is then taken whole as
			// the root name.
			if (dotIndex < 1)
				rootEntityPath = path;
			else
			{
				rootEntityPath = path.Substring(0, dotIndex);
				subPath = path.Substring(dotIndex + 1);
			}

			// Root is already found, send message along the path to next root.
			if (entityRoot.ContainsKey(rootEntityPath))
			{
				if (subPath == string.Empty)
					return entityRoot[rootEntityPath];

				return entityRoot[rootEntityPath].FindOrCreatePath(subPath);
			}

			// Root does not exist, create it and send message along the path to next root.
			Entity rootEntity = new Entity(rootEntityPath);
			AddRootEntity(rootEntity);

			if (subPath == string.Empty)
				return rootEntity;

			return rootEntity.FindOrCreatePath(subPath);
		}

		/// <summary>
		/// Returns string, representing the whole tree.
		/// </summary>
		/// <param name="unitVersion">If this is true only Space Marines will be printed in tree, basically just unit variables. </param>
		public string PrintTree(bool unitVersion)
		{
			string result = string.Empty;
			foreach (KeyValuePair<string, Entity> iEntityKeyValue in entityRoot)
			{
				if (unitVersion)
				{
					// The "SpaceMarines" root is the only one shown in the unit view and the only
					// one left out of the other view.
					if (iEntityKeyValue.Key == "SpaceMarines")
					{
						result += PrintTree(iEntityKeyValue.Value);
					}
				}
				else
				{
					if (iEntityKeyValue.Key != "SpaceMarines")
					{
						result += PrintTree(iEntityKeyValue.Value);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Produces a pretty print of the Entity tree.
		/// </summary>
		/// <param name="entity">Start of the entity tree to be printed.</param>
		/// <returns>String of entity tree specified by the param entity.</returns>
		public string PrintTree(IEntity entity)
		{
			string result = entity.Path;

			int length = result.LastIndexOf('.');
			result = result.Substring(length + 1);
			// Indents by the position of the last dot, so deeper paths print further right.
			result = result.PadLeft(length + result.Length);
			if (entity is IEntityValue)
			{
				if (entity.Visible)
				{
					result += " = " + (entity as IEntityValue).Value;
				}
				else
				{
					result += " = [hidden]";
				}
			}
			result += "\n";

			Dictionary<string, IEntity> entityChildren = entity.GetChildren();
			foreach (KeyValuePair<string, IEntity> child in entityChildren)
			{
				result += PrintTree(child.Value);
			}

			return result;
		}

		/// <summary>
		/// Serialize vital missioncontrol state information into a Dictionary object. 
		/// </summary>
		/// <returns>Dictionary of mission control manager specific data.</returns>
		public Dictionary<string, List<object>> Serialize()
		{
			Dictionary<string, List<object>> result = new Dictionary<string, List<object>>();

			// Might serialize needed stuff for a single-game saving system.
			List<object> gameWinStateVar = new List<object>();
			// The win state is stored as its int value under a reserved key, which Deserialize
			// reads first.
			gameWinStateVar.Add((int)GameWinState);
			result.Add("GameWinStateProperty", gameWinStateVar);

			foreach (KeyValuePair<string, Entity> entity in entityRoot)
			{
				List<object> value = entity.Value.Serialize();
				if (value != null)
				{
					// Root entities are saved whenever Serialize returns data; children are also
					// checked against IsSerializable first.
					result.Add(entity.Value.Path, value);
				}
				Serialize(entity.Value, result);
			}

			return result;
		}

		private void Serialize(IEntity parent, Dictionary<string, List<object>> result)
		{
			Dictionary<string, IEntity> children = parent.GetChildren();

			foreach (KeyValuePair<string, IEntity> message in children)
			{
				if (message.Value.IsSerializable)
				{
					List<object> value = message.Value.Serialize();
					if (value != null)
					{
						result.Add(message.Value.Path, value);
					}
				}
				Serialize(message.Value, result);
			}
		}

		/// <summary>
		/// Deserialize all data for MissionControlManager. (Usually for single-game continue where you want to save just
		/// most vital stuff for each level do reload when a game is continued. This mechanism should not be necessary in
		/// content downloading after each level.
		/// </summary>
		/// <param name="data">Dictionary of mission control manager data to be deserialized.</param>
		public void Deserialize(Dictionary<string, List<object>> data)
		{
			try
			{
				object gameWinStateVar = data["GameWinStateProperty"][0];
				// The unbox needs a boxed int, matching what Serialize writes.
				int gameWinStateVarInt = (int)gameWinStateVar;
				GameWinState = (GameWinStates)gameWinStateVarInt;

				foreach (KeyValuePair<string, List<object>> message in data)
				{
					// This is read above.
					if (message.Key == "GameWinStateProperty")
					{
						continue;
					}

					// A key with no matching entity gives null here and is skipped.
					IEntity entity = GetEntity(message.Key);
					if (entity == null)
					{
						continue;
					}
					entity.Deserialize(message.Value);
				}
			}
			catch (Exception ex)
			{
				Debugger.LogError("Mission controll data deserialization error: " + ex.Message + " " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Entity tree.
		/// </summary>
		/// <returns>Dictionary of root <see cref="IEntity"/></returns>
		public Dictionary<string, Entity> GetRootEntities()
		{
			return entityRoot;
		}

		/// <summary>
		/// Adds new <see cref="Trigger"/> to handling. It will be executed at specified point, like after action or when X=0, etc...
		/// </summary>
		/// <param name="trigger"><see cref="Trigger"/> to be added.</param>
		public void AddTrigger(Trigger trigger)
		{
			// Any unlisted trigger type falls back to the after-action list.
			List<Trigger> triggers = onAfterAction;

			switch (trigger.WhenToExecute)
			{
				case TriggerType.OnAfterAction:
					triggers = onAfterAction;
					break;
				case TriggerType.OnMissionStart:
					triggers = onMissionStart;
					break;
				case TriggerType.OnSpaceMarineTurnStart:
					triggers = onSpaceMarineTurnStart;
					break;
				case TriggerType.OnTurnsEnd:
					triggers = onTurnsEnd;
					break;
				case TriggerType.OnTyranidTurnStart:
					triggers = onTyranidTurnStart;
					break;
				case TriggerType.OnMove:
					triggers = onMove;
					break;
			}

			// Trigger priority
			for (int i = 0; i < triggers.Count; i++)
			{
				// Triggers are kept in ascending priority. Strict less-than puts equal priorities
				// in the order they were added.
				if (trigger.Priority < triggers[i].Priority)
				{
					triggers.Insert(i, trigger);
					return;
				}
			}
			triggers.Add(trigger);
		}

		/// <summary>
		/// Serialize <see cref="EntityValue"/>s specified in level xml file.
		/// </summary>
		/// <returns>Xml node</returns>
		public XmlNode SpecialEntityValuesToXml(XmlDocument doc)
		{
			XmlNode root = doc.CreateNode(XmlNodeType.Element, "SpecialEntityValues", string.Empty);

			foreach (EntityValue entityValue in specialEntityValues)
			{
				XmlNode child = root.AppendChild(doc.CreateNode(XmlNodeType.Element, "entity", string.Empty));
				XmlHelper.SetAttribute(child, "path", entityValue.Path);
				XmlHelper.SetAttribute(child, "value", entityValue.Value);
			}

			return root;
		}

		/// <summary>
		/// Deserialize <see cref="EntityValue"/>s specified in level xml file.
		/// </summary>
		/// <param name="data">Xml node</param>
		public void SpecialEntityValuesFromXml(XmlNode data)
		{
			// Resetting first means each load drops the previous special values from this list,
			// but not from the tree.
			specialEntityValues = new List<EntityValue>();

			// No data specified in xml file, return.
			if (data == null)
				return;

			foreach (XmlNode entityValue in data.ChildNodes)
			{
				string path = entityValue.Attributes["path"].Value;

				// Get root names
				string[] pathElements = path.Split('.');

				// Create last entity
				EntityValue entity = new EntityValue(pathElements[pathElements.Length - 1]);

				// Join path,
				if (pathElements.Length > 1)
				{
					// Missing parents are created along the path, so "a.b.c" creates a and b if
					// needed and puts entity "c" under b.
					Entity root = Instance.FindOrCreatePath(string.Join(".", pathElements, 0, pathElements.Length - 1));
					root.AddChild(entity);
				}
				else
				{
					Instance.AddRootEntity(entity);
				}

				// Set after the entity is linked into the tree, so any value-change handler sees
				// its final path.
				entity.Value = XmlHelper.GetAttribute<float>(entityValue, "value");
				specialEntityValues.Add(entity);
			}
		}
	}
}
