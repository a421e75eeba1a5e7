/*
 * Holds the saved state of one combat mission: squads, units, command points, turn flags, the game
 * log, genestealer spawn data and the current phase. Init builds a new game in a set order: pick
 * the chapter, load the level, then create players, units, AI and the opening phase. After loading
 * a save, HardLoadAfterDeserialization or SoftLoadAfterDeserialization rebuilds the parts that are
 * not saved. During play, the base model calls BeforeAction and AfterAction around each action and
 * OnNextPlayerTurn between players. Those calls drive per-unit resets, genestealer spawning,
 * reinforcements and the game-over checks.
 */
using Game.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using EvteLio.MissionControlSystem;
using Game.AI;
using Game.Model.Achievements;
using Game.Model.Actions;
using GarroTix.Core;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model.Phases;
using GarroTix.NetworkedCombatSystem.Stats;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// Serializable and saved SHMarines game model.
	/// </summary>
	[Serializable]
	public class SHModel : GameModel, ISerializable
	{
		/// <summary>
		/// Current phase; UnitsPlaced, IsPhase and GetPhase all read it, and SetPhase is the only
		/// writer.
		/// </summary>
		private IModelPhase phase;

		/// <summary>
		/// Fields marked CustomSerialized are written by GetObjectData and read back by the
		/// deserialization constructor, under matching string keys.
		/// </summary>
		[CustomSerialized]
		private List<Squad> squads = new List<Squad>();
		
		[CustomSerialized]
		private List<string> gameLog = new List<string>();

		private GenestealerData genestealerData = new GenestealerData();

		/// <summary>
		/// Maps a tile id to the UnitSHID name of an object unit to put on that tile;
		/// LoadObjectUnits turns each entry into a unit.
		/// </summary>
		[NonSerialized]
		private Dictionary<int, string> objectsOnBoard = new Dictionary<int, string>();

		[CustomSerialized]
		private Dictionary<string, AchievementData> achievementsData = new Dictionary<string, AchievementData>();

		[NonSerialized]
		private GameCheats cheats = new GameCheats();

		/// <summary>
		/// Set to true by MarinesTurnStarts only when the turn before belonged to the genestealers;
		/// command points are generated only then.
		/// </summary>
		private bool marinesFirstTurn = true;

		private bool sustainedFireEnabled = true;

		/// <summary>
		/// Becomes true at the first marine turn; outside network coop, the mission phase can only
		/// end after it is set.
		/// </summary>
		private bool marinesHadTurn;

		/// <summary>
		/// Shared counter behind GenerateUnitId, raised once for every unit created, whatever its
		/// owner.
		/// </summary>
		private int lastUnitId;

		private int cp;

		private int killedGSCount;

		private int killedSMCount;

		/// <summary>
		/// Total genestealers in blips thrown away from the stack; GetGenestealersLeft counts them
		/// and CheckAllGenestealersDead will not report a wipe while it is above zero.
		/// </summary>
		private int discartedGSCount;

		private bool timerEnabled;

		private float timerValue;

		private float turnTimer;

		private bool turnJustStarted;

		/// <summary>
		/// Stays -1 until Init stores the slot passed by the caller.
		/// </summary>
		private int slotNum = -1;

		private float gameDuration;

		/// <summary>
		/// Tells OnNextPlayerTurn and MarinesTurnStarts whether the previous turn was the
		/// genestealers'.
		/// </summary>
		private bool genestealersTurn = true;

		/// <summary>
		/// Lets Init do the one-time setup on its first call only.
		/// </summary>
		private bool firstInit = true;

		private UnitChapter chapter;

		private AIGlobalData aiData;

		private int aiId = -1;

		private bool revoked;

		[NonSerialized]
		private List<DeployZoneEntity> deployZones = new List<DeployZoneEntity>();

		[NonSerialized]
		private List<ZoneEntity> zones = new List<ZoneEntity>();

		/// <summary>
		/// Snapshot taken from MissionControlManager by PrepareSerialization just before saving.
		/// </summary>
		[CustomSerialized]
		private Dictionary<string, List<object>> missionControlData;

		[NonSerialized]
		private CommandManager commandManager = new CommandManager();

		[NonSerialized]
		private bool debugMode;

		[NonSerialized]
		private SHTileModel currentTestTile;

		public SHModel()
		{
			
		}

		/// <summary>
		/// Deserialization constructor. Field initializers still run, so fields that are not saved
		/// start as new empty instances until a load method replaces them.
		/// </summary>
		protected SHModel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Keys must match the ones used in GetObjectData, or these fields come back empty.
			squads = SerializationHelper.DeserializeList<Squad>(info, "squads");
			gameLog = SerializationHelper.DeserializeList<string>(info, "gameLog");
			missionControlData = SerializationHelper.DeserializeDictionaryList<string, object>(info, "missionControlData");
			achievementsData = SerializationHelper.DeserializeDictionary<string, AchievementData>(info, "achievementsData");
		}

		/// <summary>
		/// Gets a value indicating whether the player must retry to get his free CP.
		/// </summary>
		public bool RetryCP { get; set; }

		/// <summary>
		/// Gets the game type of the current game.
		/// </summary>
		public GameType CurrentGameType { get; private set; }

		/// <summary>
		/// Gets the game difficulty of the current game.
		/// </summary>
		public GameDifficulty CurrentGameDifficulty { get; private set; }

		/// <summary>
		/// Gets a reference to the first blip unit.
		/// </summary>
		public SHUnit FirstBlipUnit { get; set; }

		public List<DeployZoneEntity> DeployZones
		{
			get { return deployZones; }
		}		
		
		public List<ZoneEntity> Zones
		{
			get { return zones; }
		}

		public Dictionary<string, List<object>> MissionControlData
		{
			get { return missionControlData; }
		}

		public SHTileModel CurrentTestTile
		{
			get { return currentTestTile; }
			set { currentTestTile = value; }
		}

		/// <summary>
		/// Hides the base accessor; yields null when the combat turn controller is not an
		/// SHTurnController.
		/// </summary>
		public new static SHTurnController TurnController
		{
			get { return Combat.TurnController as SHTurnController; }
		}
		
		public List<Squad> Squads
		{
			get { return squads; }
		}

		public UnitChapter Chapter
		{
			get { return chapter; }
		}

		public AIGlobalData AIData
		{
			get { return aiData; }
			set { aiData = value; }
		}

		public int AiId
		{
			get { return aiId; }
			set { aiId = value; }
		}

		/// <summary>
		/// Builds a new dictionary on each read, keyed by squad Id; a later squad with the same Id
		/// replaces an earlier one.
		/// </summary>
		public Dictionary<int, Squad> ActiveSquads
		{
			get
			{
				Dictionary<int, Squad> result = new Dictionary<int, Squad>();
				foreach (Squad squad in squads)
				{
					// Squads still waiting for reinforcement deployment do not count as active.
					if (squad.DelayedDeployMode)
					{
						continue;
					}

					// In network coop, only the squads of the player whose turn it is are
					// included.
					if (CurrentGameType == GameType.NetworkCOOP)
					{
						if (squad.PlayerId != turnController.GetCurrentPlayer().Id)
						{
							continue;
						}
					}

					result[squad.Id] = squad;
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the first value the dictionary enumerates, or null when no squad is active.
		/// </summary>
		public Squad FirstActiveSquad
		{
			get
			{
				foreach (Squad squad in ActiveSquads.Values)
				{
					return squad;
				}

				return null;
			}
		}
		
		public bool Revoked
		{
			get { return revoked; }
		}

		public bool DebugMode
		{
			get { return debugMode; }
			set { debugMode = value; }
		}

		public int SlotNum
		{
			get { return slotNum; }
		}

		public GenestealerData GenestealerData
		{
			get { return genestealerData; }
		}

		public List<string> GameLog
		{
			get { return gameLog; }
		}

		/// <summary>
		/// True whenever the phase is anything other than PlaceUnitsPhase, including a null phase.
		/// </summary>
		public bool UnitsPlaced
		{
			get { return !IsPhase<PlaceUnitsPhase>(); }
		}

		public bool SustainedFireEnabled
		{
			get { return sustainedFireEnabled; }
			set { sustainedFireEnabled = value; }
		}

		public IModelPhase Phase
		{
			get { return phase; }
		}

		public float GameDuration
		{
			get { return gameDuration; }
			set { gameDuration = value; }
		}

		public int KilledGSCount
		{
			get { return killedGSCount; }
			set { killedGSCount = value; }
		}

		/// <summary>
		/// Adds up the Kills of every squad owned by the player; gives 0 when the player owns no
		/// squad.
		/// </summary>
		public int KilledCount(int playerId)
		{
			int killed = 0;
			for (int i = 0; i < squads.Count; i++)
			{
				if (squads[i].PlayerId == playerId)
				{
					killed += squads[i].Kills;
				}
			}

			return killed;
		}

		public int CP
		{
			get { return cp; }
		}

		private void SetCP(int newValue)
		{
			this.cp = newValue;
		}

		/// <summary>
		/// Amounts of zero or less change nothing and send no message. Larger amounts stop at zero:
		/// with 2 CP, using 5 leaves 0.
		/// </summary>
		public void UseCP(int amount)
		{
			if (amount <= 0)
			{
				return;
			}

			if (amount > cp)
			{
				cp = 0;
			}
			else
			{
				cp -= amount;
			}
			
			// Sent for every positive use, even when the amount was more than the CP available.
			AchievementsHelper.SendCPUsedMessage();
		}

		/// <summary>
		/// Raises CP but never beyond GetMaxCP; for example, 5 CP plus 3 with a maximum of 6 gives
		/// 6.
		/// </summary>
		public void AddCP(int amount)
		{
			if (amount <= 0)
			{
				return;
			}

			cp += amount;
			if (cp > GetMaxCP())
			{
				cp = GetMaxCP();
			}
		}

		public int KilledSMCount
		{
			get { return killedSMCount; }
			set { killedSMCount = value; }
		}

		public float TurnTimer
		{
			get { return turnTimer; }
			set { turnTimer = value; }
		}

		public bool TimerEnabled
		{
			get { return timerEnabled; }
		}

		public float TimerValue
		{
			get { return timerValue; }
		}

		public bool TurnJustStarted
		{
			get { return turnJustStarted; }
		}

		public bool MarinesFirstTurn
		{
			get { return marinesFirstTurn; }
		}

		public GameCheats Cheats
		{
			get
			{
				return cheats;
			}
		}
		
		/// <summary>
		/// Casts the base singleton; null if the current model is not an SHModel.
		/// </summary>
		public new static SHModel Instance
		{
			get { return GameModel.Instance as SHModel; }
		}

		/// <summary>
		/// Adds the four custom-serialized collections after the base data. Call
		/// PrepareSerialization first so that missionControlData is up to date.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			SerializationHelper.SerializeList(info, "squads", squads);
			SerializationHelper.SerializeList(info, "gameLog", gameLog);
			SerializationHelper.SerializeDictionaryList(info, "missionControlData", missionControlData);
			SerializationHelper.SerializeDictionary(info, "achievementsData", achievementsData);
		}
		
		/// <summary>
		/// Makes the base grid build SHTileData for its tiles.
		/// </summary>
		protected override TileData NewTileData(int tileId)
		{
			return new SHTileData(tileId);
		}

		/// <summary>
		/// Sets up the model for a level. The first call builds players, units, AI and turn state.
		/// Later calls only rebuild the meta container and reload the level.
		/// </summary>
		public void Init(string levelFilename, GameType gameType, GameDifficulty gameDifficulty, int slotNum)
		{
			Debugger.Log(DebugCategory.GameCore, "Called model Init for level: " + levelFilename + "; Game type: " + gameType + "; Game difficulty: " + gameDifficulty);
			CurrentGameType = gameType;
			CurrentGameDifficulty = gameDifficulty;
			levelName = levelFilename;
			this.slotNum = slotNum;

			// Single and P2P games run as single combat; every other game type runs as
			// multiplayer.
			if (CurrentGameType == GameType.Single || CurrentGameType == GameType.P2P)
			{
				combatType = CombatTypes.Single;
			}
			else
			{
				combatType = CombatTypes.Multiplayer;
			}

			// The chapter is taken from settings only on the first Init, so later calls reuse the
			// stored chapter.
			if (firstInit)
			{
				chapter = SystemSettings.Instance.Chapter;
			}

			// The meta container must exist before LoadLevel, because level loading fills the
			// model's scene data.
			CreateNonSerializedInstances();
			LoadLevel(levelFilename);
			
			Debugger.Log(DebugCategory.GameCore, "Level loaded.");

			// Cleared before the setup steps run, so a second Init never repeats them.
			if (firstInit)
			{
				firstInit = false;

				CreateSerializedInstances();
				LoadInitialData();
				InitAI();
				InitState();
			}
		}
		
		/// <summary>
		/// Creates a unit of the given SHID, assigns it to a faction by its class and places it on
		/// the tile. Object units go to the Faction1 player; blips, genestealers and broodlords go
		/// to Faction2; everything else goes to Faction1.
		/// </summary>
		public SHUnit SpawnUnit(UnitSHID shid, SHTileModel tile)
		{
			PlayerUnit playerUnit = UnitsLoader.Instance.PlayerUnits[shid];
			SHUnit result = null;

			if (playerUnit.ClassID == UnitClassID.Object)
			{
				Player specialPlayer = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1);
				result = AddObjectUnit(specialPlayer, shid);
			}
			else if (playerUnit.ClassID == UnitClassID.Blip || playerUnit.ClassID == UnitClassID.Genestealer || playerUnit.ClassID == UnitClassID.Broodlord)
			{
				Player tyranidsPlayer = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2);
				result = AddGameUnit(tyranidsPlayer, shid, null);
				if (playerUnit.ClassID == UnitClassID.Blip)
				{
					// The arguments 1 and 4 give the blip a random capacity, and AddGSForBlip then
					// creates that many genestealers linked to it.
					result.BlipCapacity = Combat.Random.Next(1, 4);
					AddGSForBlip(result);
				}
			}
			else
			{
				Player smPlayer = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1);
				result = AddGameUnit(smPlayer, shid, null);
			}

			// The direction is set before posing, and object units use the tile's separate object
			// slot.
			result.Direction = SHUnit.RandomDirection;
			if (result.ObjectUnit)
			{
				tile.PoseObjectUnit(result);
			}
			else
			{
				tile.PoseUnit(result);
			}
			
			return result;
		}

		/// <summary>
		/// Public form that passes empty name, prefab and unique id, so the unit takes its default
		/// name key and prefab.
		/// </summary>
		public SHUnit AddGameUnit(Player pl, UnitSHID shid, SHUnit blip)
		{
			return AddGameUnit(pl, shid, blip, string.Empty, string.Empty, string.Empty);
		}

		/// <summary>
		/// Builds a unit with an id, owner, name, controller, faction, blip link and starting
		/// weapons, registers it with the model and resets its AP.
		/// </summary>
		private SHUnit AddGameUnit(Player pl, UnitSHID shid, SHUnit blip, string name, string prefab, string uniqueId)
		{
			// The id comes from the owner's id range; see GenerateUnitId.
			int id = GenerateUnitId(pl);
			SHUnit unit = new SHUnit(shid, id);
			unit.OwnerId = pl.Id;

			unit.UniqueId = uniqueId;
			// Faction1 units are expected to carry a unique id, so an empty one is only logged as
			// a warning.
			if (unit.UniqueId == string.Empty && pl.Faction == UnitFaction.Faction1)
			{
				Debugger.LW("Adding unit with empty unique id: " + shid);
			}

			// name for enemies is generated every time
			if (pl.Faction == UnitFaction.Faction2)
			{
				unit.Name = GenerateTyranidNameKey(unit.GetPlayerUnit());
			}
			else if (name == string.Empty)
			{
				unit.Name = unit.GetPlayerUnit().NameKey;
			}
			else
			{
				unit.Name = name;
			}

			// The unit's own prefab is replaced only when a non-empty one is supplied.
			if (prefab != string.Empty)
			{
				unit.Prefab = prefab;
			}

			unit.Controller = pl.Controller;
			unit.Faction = pl.Faction;
			
			// BlipId -1 marks a unit that belongs to no blip; the blip queries match on this
			// value.
			if (blip != null)
			{
				unit.BlipId = blip.Id;
			}
			else
			{
				unit.BlipId = -1;
			}

			// AI data is attached only to units whose owner is AI controlled.
			if (unit.Controller == UnitControllerType.AI)
			{
				unit.AIData = new AIUnitData(unit);
			}

			// Weapons must be in place before AddUnit and ResetAP run.
			InitUnitContainer(unit);
			AddUnit(unit);
			unit.ResetAP(false);
			return unit;
		}

		/// <summary>
		/// Turns an object id string into a UnitSHID and adds the unit. A string that is not a
		/// member name is skipped without a message.
		/// </summary>
		private void AddObjectUnit(string objectId, Player player)
		{
			UnitSHID shid;
			try
			{
				shid = (UnitSHID)Enum.Parse(typeof(UnitSHID), objectId);
			}
			catch
			{
				return;
			}

			AddObjectUnit(player, shid);
		}

		/// <summary>
		/// Object units have no controller, no blip link and no unique id set here. They are
		/// registered but not placed on a tile.
		/// </summary>
		private SHUnit AddObjectUnit(Player pl, UnitSHID shid)
		{
			int id = GenerateUnitId(pl);
			SHUnit unit = new SHUnit(shid, id);
			unit.OwnerId = pl.Id;

			unit.Name = unit.GetPlayerUnit().NameKey;

			unit.Controller = UnitControllerType.None;
			unit.Faction = pl.Faction;

			unit.BlipId = -1;

			InitUnitContainer(unit);
			AddUnit(unit);
			unit.ResetAP(false);
			return unit;
		}

		/// <summary>
		/// Maps Faction1 and Faction2 to each other; None stays None, and any other value maps to
		/// Faction1.
		/// </summary>
		public static UnitFaction GetOppositeFaction(UnitFaction faction)
		{
			if (faction == UnitFaction.None)
			{
				return UnitFaction.None;
			}

			return faction == UnitFaction.Faction1 ? UnitFaction.Faction2 : UnitFaction.Faction1;
		}

		/// <summary>
		/// The broodlord is linked to the given blip through BlipId.
		/// </summary>
		public SHUnit AddBroodlord(SHUnit blip)
		{
			Player tyranids = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2);
			SHUnit result = AddGameUnit(tyranids, UnitSHID.Broodlord, blip);
			return result;
		}

		/// <summary>
		/// Creates a blip with the given capacity and that many linked genestealers.
		/// </summary>
		public SHUnit AddBlipUnit(int capacity)
		{
			Player tyranids = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2);
			SHUnit result = AddGameUnit(tyranids, UnitSHID.Blip, null);
			result.BlipCapacity = capacity;
			AddGSForBlip(result);
			return result;
		}
		
		/// <summary>
		/// Returns the first squad whose PlayerId matches; in coop a player may own more, but only
		/// one is returned.
		/// </summary>
		public Squad GetSquadForPlayer(Player player)
		{
			foreach (Squad squad in squads)
			{
				if (squad.PlayerId == player.Id)
				{
					return squad;
				}
			}

			return null;
		}

		/// <summary>
		/// Must run before serializing. When innocent is true it clears the action resolver so no
		/// action in progress is saved.
		/// </summary>
		public void PrepareSerialization(bool innocent)
		{
			if (innocent)
			{
				ForceInnocent();
			}

			// Takes a snapshot of the mission-control state into a field that GetObjectData
			// writes.
			missionControlData = MissionControlManager.Instance.Serialize();
		}

		public void ForceInnocent()
		{
			actionResolver.Clear();
		}

		/// <summary>
		/// Rebuilds what was not saved and reloads the level by its stored name, without recreating
		/// players or units.
		/// </summary>
		public void HardLoadAfterDeserialization()
		{
			CreateNonSerializedInstances();
			LoadLevel(levelName);
			InitAI();
		}

		/// <summary>
		/// Reuses the live model's grid, meta, deploy zones, board objects and cheats instead of
		/// loading the level again.
		/// </summary>
		public void SoftLoadAfterDeserialization(SHModel currentModel)
		{
			// Per-tile data is cleared so the loaded model can fill the shared grid with its own
			// tile data.
			grid = currentModel.grid;
			grid.ClearTileData();

			meta = currentModel.meta;
			deployZones = currentModel.deployZones;
			objectsOnBoard = currentModel.objectsOnBoard;
			cheats = currentModel.cheats;
		}

		private void CreateNonSerializedInstances()
		{
			meta = new MetaObjectsContainer(this);
		}

		/// <summary>
		/// These are the saved subsystems; they are created only on the first Init.
		/// </summary>
		private void CreateSerializedInstances()
		{
			playerManager = new PlayerManager();
			actionResolver = new ActionResolver();
			turnController = new SHTurnController();
		}

		/// <summary>
		/// Runs once per new game: timer, players, marine squads and units, board objects, then
		/// level objects.
		/// </summary>
		private void LoadInitialData()
		{
			Debugger.Log(DebugCategory.GameCore, "Loading initial data.");
			InitTimer();
			LoadTeams();
			Player firstSMPlayer = null;
			foreach (Player player in Combat.PlayerManager.Players)
			{
				if (player.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				// Each Faction1 player passes squad index 0 to LoadSMUnits, so in coop each such
				// player gets squad 0.
				int i = 0;
				LoadSMUnits(player, i);
				if (firstSMPlayer == null)
				{
					firstSMPlayer = player;
				}
			}

			// Board objects go to the first Faction1 player found; LoadObjectUnits and
			// AddObjectOnBoard expect a non-null player.
			LoadObjectUnits(firstSMPlayer);
			LoadLevelObjects();
		}

		/// <summary>
		/// Decides whether marine turns are timed. Hard and Impossible single games are always
		/// timed; other games follow the settings flag.
		/// </summary>
		private void InitTimer()
		{
			// timer enabled for hard and impossible single games
			if (CurrentGameType == GameType.Single)
			{
				if (CurrentGameDifficulty == GameDifficulty.Hard || CurrentGameDifficulty == GameDifficulty.Impossible)
				{
					timerEnabled = true;
				}
				else
				{
					timerEnabled = SystemSettings.Instance.UseTerminatorTurnTime;
				}
			}
			else
			{
				timerEnabled = SystemSettings.Instance.UseTerminatorTurnTime;
			}

			// The turn length always comes from settings, even when the timer is off, and the
			// running timer starts full.
			timerValue = SystemSettings.Instance.TerminatorTurnTime;
			this.turnTimer = timerValue;
		}

		/// <summary>
		/// The AI manager is started only when the Faction2 player is AI controlled, which
		/// LoadTeams sets up for single games.
		/// </summary>
		private void InitAI()
		{
			// if tyranids are controlled by AI player
			if (Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2).Controller == UnitControllerType.AI)
			{
				GameAIManager.Instance.Init();
			}
		}

		/// <summary>
		/// Starts play: marine deployment, turn controller, mission-start triggers, then the first
		/// blip.
		/// </summary>
		private void InitState()
		{
			State = CombatState.Game;
			InitTerminatorsDeploy();

			Debugger.Log(DebugCategory.GameCore, "Initializing turn controller.");

			// The first player LoadTeams lists is the marines, so the turn controller starts with
			// them.
			turnController.Start(Combat.PlayerManager.Players[0]);

			Debugger.Log(DebugCategory.GameCore, "Executing OnMissionStart triggers.");
			
			MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnMissionStart);

			// Genestealer data is set up after the mission-start triggers run.
			InitGSDeploy();
		}

		/// <summary>
		/// Always creates two players: Space Marines with id 0, and Tyranids with id 1.
		/// </summary>
		private void LoadTeams()
		{
			Debugger.Log(DebugCategory.GameCore, "Loading teams.");
			List<Player> players = new List<Player>();
			Player playerSM = new Player(0, "Space Marines", UnitFaction.Faction1, UnitControllerType.Player, "marine", string.Empty);
			players.Add(playerSM);
			// Tyranids are AI controlled only in single games; every other game type gives them to
			// a human.
			Player playerGS = new Player(1, "Tyranids", UnitFaction.Faction2, CurrentGameType == GameType.Single ? UnitControllerType.AI : UnitControllerType.Player, "genestealer", string.Empty);
			players.Add(playerGS);
			playerManager.SetPlayers(players);
		}
		
		/// <summary>
		/// Reads the chapter's squad nodes from the level data and creates a Squad for each, then
		/// its units and any objects they or the squad carry.
		/// </summary>
		private void LoadSMUnits(Player player, int playerSquad)
		{
			Debugger.Log(DebugCategory.GameCore, "Loading space marine units");
			XmlNodeList squadsNodes = LevelStorage.Instance.GetSquads(chapter);
			int currentSquadId = -1;
			foreach (XmlNode squadNode in squadsNodes)
			{
				currentSquadId++;
				// In network coop, only the squad whose position in the list equals playerSquad is
				// loaded; the squad counter still advances for skipped nodes.
				if (CurrentGameType == GameType.NetworkCOOP)
				{
					if (currentSquadId != playerSquad)
					{
						continue;
					}
				}
				
				string deployObjectId = XmlHelper.GetAttribute(squadNode, "hasObjectId", string.Empty);
				bool halfTeamDeployMode = XmlHelper.GetAttribute(squadNode, "halfTeamDeploy", false);
				bool delayedDeployMode = XmlHelper.GetAttribute(squadNode, "delayedDeploy", false);

				string squadName = LoadSquadNameKey(squadNode);

				Squad squad = new Squad(currentSquadId, squadName, player.Id);
				squad.DeployObjectId = deployObjectId;
				squad.HalfTeamDeployMode = halfTeamDeployMode;
				squad.DelayedDeployMode = delayedDeployMode;
				squads.Add(squad);

				XmlNodeList unitNodes = squadNode.SelectNodes("Unit");
				foreach (XmlNode unitNode in unitNodes)
				{
					bool conscious = XmlHelper.GetAttribute(unitNode, "conscious", true);
					string hasObjectId = XmlHelper.GetAttribute(unitNode, "hasObjectId", string.Empty);
					string nameKey = XmlHelper.GetAttribute(unitNode, "nameKey", string.Empty);
					string prefab = XmlHelper.GetAttribute(unitNode, "prefab", string.Empty);
					UnitSHID unitId = XmlHelper.GetAttribute<UnitSHID>(unitNode, "unitID");
					string uniqueId = XmlHelper.GetAttribute(unitNode, "uniqueID", string.Empty);

					// A marine without a unique id is logged and skipped; the rest of its squad
					// still loads.
					if (uniqueId == string.Empty)
					{
						Debugger.LogError("FATAL: unique id cannot be empty for space marine unit: " + unitId);
						continue;
					}

					SHUnit unit = AddGameUnit(player, unitId, null, nameKey, prefab, uniqueId);
					unit.Unconscious = !conscious;
					unit.StartWithObject = hasObjectId;

					// A unit carrying an object gets its object unit registered as well, though it
					// is not placed on the board.
					unit.PutToSquad(squad);
					if (hasObjectId != string.Empty)
					{
						AddObjectUnit(hasObjectId, player);
					}
				}

				// The squad's deploy object is added once per squad, after its units.
				if (deployObjectId != string.Empty)
				{
					AddObjectUnit(deployObjectId, player);
				}
			}
		}

		/// <summary>
		/// Uses nameKey when present. Otherwise it builds a key from the plain name, for example
		/// "Red Team" becomes GAMEPLAY_TEXT_SQUADS_RED_TEAM, and falls back to the raw name if the
		/// localizer lacks that key.
		/// </summary>
		private string LoadSquadNameKey(XmlNode squadNode)
		{
			string oldName = XmlHelper.GetAttribute(squadNode, "name", string.Empty);
			string result = XmlHelper.GetAttribute(squadNode, "nameKey", string.Empty);

			if (!string.IsNullOrEmpty(oldName) && string.IsNullOrEmpty(result))
			{
				string defKey = ("GAMEPLAY_TEXT_SQUADS_" + oldName.Replace(" ", "_")).ToUpper();
				if (Localizer.ContainsKey(defKey))
				{
					result = defKey;
				}
				else
				{
					result = oldName;
				}
			}

			return result;
		}

		/// <summary>
		/// Creates one object unit on its tile for each entry filled in by AddObjectOnBoard.
		/// </summary>
		private void LoadObjectUnits(Player player)
		{
			foreach (int tileId in objectsOnBoard.Keys)
			{
				AddObjectOnBoard(tileId, player);
			}
		}

		private void AddObjectOnBoard(int tileId, Player player)
		{
			// An id here that is not a UnitSHID name makes Enum.Parse throw, whereas the string
			// overload of AddObjectUnit skips it.
			UnitSHID unitId = (UnitSHID)Enum.Parse(typeof(UnitSHID), objectsOnBoard[tileId]);
			SHUnit unit = AddObjectUnit(player, unitId);

			SHTileModel tile = GetTile(tileId);
			tile.PoseObjectUnit(unit);
			unit.Direction = SHUnit.RandomDirection;
		}

		/// <summary>
		/// Splits ids into owner ranges. For example, player 0 with lastUnitId 4 gets 1005, and the
		/// next unit, for player 1, gets 2006.
		/// </summary>
		private int GenerateUnitId(Player pl)
		{
			return 1000 * (pl.Id + 1) + ++lastUnitId;
		}

		/// <summary>
		/// Creates BlipCapacity genestealers, each with BlipId set to the blip's id.
		/// </summary>
		private void AddGSForBlip(SHUnit blip)
		{
			for (int i = 0; i < blip.BlipCapacity; i++)
			{
				AddGSUnit(blip);
			}
		}

		private SHUnit AddGSUnit(SHUnit blip)
		{
			Player p = Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2);
			return AddGameUnit(p, UnitSHID.Genestealer, blip);
		}

		/// <summary>
		/// Gives tyranid units a fixed localization key by class; any other class is logged and
		/// gets a plain-text name.
		/// </summary>
		private string GenerateTyranidNameKey(PlayerUnit unit)
		{
			if (unit.ClassID == UnitClassID.Genestealer)
			{
				return "GAME_TEXT_SHMODEL_GENESTEALER";
			}

			if (unit.ClassID == UnitClassID.Broodlord)
			{
				return "GAME_TEXT_SHMODEL_BROODLORD";
			}

			if (unit.ClassID == UnitClassID.Blip)
			{
				return "GAME_TEXT_SHMODEL_BLIP";
			}

			Debugger.LogError("GenerateTyranidName: Unknown unit class: " + unit.ClassID);
			return "Unknown lifeform";
		}

		/// <summary>
		/// Initializes the spawn data and, if the stack is not empty, pulls one blip from it to
		/// create FirstBlipUnit.
		/// </summary>
		private void InitGSDeploy()
		{
			Debugger.Log(DebugCategory.GameCore, "Initializing genestealers deploy data.");
			genestealerData.Init();

			if (genestealerData.BlipStack.Count > 0)
			{
				int capacity = SHModel.Instance.GenestealerData.GetBlipFromStack();
				FirstBlipUnit = SHModel.Instance.AddBlipUnit(capacity);
			}
		}

		/// <summary>
		/// Starts a new mission-control instance, loads the level file, fills the model and scene
		/// data, then registers unit and door entities.
		/// </summary>
		private void LoadLevel(string levelFileName)
		{
			Debugger.Log(DebugCategory.GameCore, "Loading level and mission control data.");
			EvteLio.MissionControlSystem.MissionControlManager.Initialize();
			// On failure the method logs and returns, so no entities are registered and baked tile
			// data is not loaded.
			bool ok = LevelStorage.Instance.LoadData(LevelName);
			if (!ok)
			{
				Debugger.LogError("Error loading data for level: " + levelFileName);
				return;
			}
			
			LevelStorage.Instance.UpdateModel(this);
			LevelStorage.Instance.CreateSceneModelData(this);

			LoadUnitEntities();
			LoadDoorEntities();

			// When no baked tile data can be loaded, it is computed now.
			if (!BakedTilesData.Instance.Load(LevelName))
			{
				Debugger.LogError("Could not load baked data for levelname: " + LevelName);
				BakedTilesData.Instance.Bake();
			}
		}

		/// <summary>
		/// Registers a mission-control entity for every unit node of the chapter, keyed by unique
		/// id, and an older entity keyed only by SHID.
		/// </summary>
		private void LoadUnitEntities()
		{
			XmlNodeList nodesUnits = LevelStorage.Instance.GetUnits(chapter);
			int index = 0;
			foreach (XmlNode nodeUnit in nodesUnits)
			{
				UnitSHID unit = XmlHelper.GetAttribute<UnitSHID>(nodeUnit, "unitID");
				string uniqueId = XmlHelper.GetAttribute(nodeUnit, "uniqueID", string.Empty);

				// Nodes without a unique id get one from their position, for example "_3" for the
				// fourth node, written back to the XML node.
				if (uniqueId == string.Empty)
				{
					uniqueId = "_" + index.ToString();
					XmlHelper.SetAttribute(nodeUnit, "uniqueID", uniqueId);
				}

				MissionControlManager.Instance.SpaceMarines.AddChild(new GameUnitEntity(unit, uniqueId));

				// The SHID-keyed entity can throw when the same SHID appears twice; the error is
				// logged and loading goes on.
				try
				{
					MissionControlManager.Instance.SpaceMarines.AddChild(new UnitEntity(unit));
				}
				catch (Exception e)
				{
					Debugger.LW("Exception adding old UnitEntity by SHID: " + unit + ". If it's new campaign - it's ok to see this message, as the SHID is not unique anymore. Inner exception: " + e.Message + " " + e.StackTrace);
				}

				index++;
			}
		}

		/// <summary>
		/// One DoorEntity is added to the mission-control level for each tile that has door
		/// metadata.
		/// </summary>
		private void LoadDoorEntities()
		{
			List<SHTileModel> doorsLoaded = GetTilesWithMetaObject<LODoorMetadata>();
			foreach (SHTileModel tile in doorsLoaded)
			{
				LODoorMetadata lodoor = tile.Meta.FindMetaObject<LODoorMetadata>();
				DoorEntity door = new DoorEntity(lodoor.ID);
				EvteLio.MissionControlSystem.MissionControlManager.Instance.Level.AddChild(door);
			}
		}

		/// <summary>
		/// Each spawn marker creates a level object that is registered with the model, put on its
		/// tile and turned to the marker's direction.
		/// </summary>
		private void LoadLevelObjects()
		{
			Debugger.Log(DebugCategory.GameCore, "Loading level objects.");
			List<SHTileModel> tilesWithObjectSpawn = GetTilesWithMetaObject<LevelObjectSpawnMetadata>();
			foreach (SHTileModel tile in tilesWithObjectSpawn)
			{
				LevelObjectSpawnMetadata loSpawn = tile.Meta.FindMetaObject<LevelObjectSpawnMetadata>();
				LevelObject lo = loSpawn.CreateLevelObject();
				AddLevelObject(lo);
				tile.AddLevelObject(lo);
				lo.Direction = loSpawn.Direction;
			}
		}

		/// <summary>
		/// If the static deploy returns true, manual placement starts with the first squad, so at
		/// least one squad must exist. Otherwise deployment is marked finished.
		/// </summary>
		private void InitTerminatorsDeploy()
		{
			Debugger.Log(DebugCategory.GameCore, "Performing terminators deploy initialization.");
			bool ret = PlaceUnitAction.PerformStaticDeploy();

			if (ret)
			{
				SetPhase(new PlaceUnitsPhase(squads[0]));
			}
			else
			{
				PlaceUnitAction.TerminatorsDeployFinished(true);
			}
		}

		/// <summary>
		/// Each unit gets an empty container. A unit with player-unit data also gets an item for
		/// each weapon kit it defines, initialized after it is added.
		/// </summary>
		private void InitUnitContainer(SHUnit unit)
		{
			PlayerUnit pu = unit.GetPlayerUnit();

			unit.LoadContainer(new ObjectContainer());
			if (pu == null)
			{
				return;
			}

			if (pu.WeaponKit1 != null)
			{
				WeaponKit wk = pu.WeaponKit1;
				SHUnitItem item = wk.CreateItem();
				unit.Container.Add(item);
				item.InitValues();
			}

			if (pu.WeaponKit2 != null)
			{
				WeaponKit wk = pu.WeaponKit2;
				SHUnitItem item = wk.CreateItem();
				unit.Container.Add(item);
				item.InitValues();
			}
		}

		/// <summary>
		/// Records an object to spawn on a tile; a second call for the same tile replaces the
		/// first.
		/// </summary>
		public void AddObjectOnBoard(int tileId, string objectId)
		{
			this.objectsOnBoard[tileId] = objectId;
		}

		/// <summary>
		/// True only during unit placement, once every living, free, non-object Faction1 unit
		/// outside delayed squads has a tile to deploy on.
		/// </summary>
		public bool CheckAllMarinesPlaced()
		{
			if (!IsPhase<PlaceUnitsPhase>())
			{
				return false;
			}

			foreach (SHUnit unit in Units)
			{
				if (unit.Faction == UnitFaction.Faction2)
				{
					continue;
				}
				
				if (unit.ObjectUnit)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (!unit.IsFree())
				{
					continue;
				}

				if (unit.Squad.DelayedDeployMode)
				{
					continue;
				}

				// In network coop, only the units of the player whose turn it is must be placed.
				if (CurrentGameType == GameType.NetworkCOOP)
				{
					if (unit.OwnerId != turnController.GetCurrentPlayer().Id)
					{
						continue;
					}
				}
				
				if (unit.TileToDeploy == null)
				{
					return false;
				}
			}

			return true;
		}
		
		public void SetPhase(IModelPhase phase)
		{
			this.phase = phase;
		}
		
		public bool IsPhase<T>() where T : IModelPhase
		{
			return phase is T;
		}
		
		public T GetPhase<T>() where T : class, IModelPhase
		{
			return phase as T;
		}
		
		/// <summary>
		/// Creates a default T the first time a key is asked for and stores it, so later calls
		/// return the same object. A stored object of another type comes back as null.
		/// </summary>
		public T GetAchievementData<T>(string key) where T : AchievementData
		{
			AchievementData achievementData;
			if (!achievementsData.TryGetValue(key, out achievementData))
			{
				achievementData = Activator.CreateInstance<T>();
				achievementsData[key] = achievementData;
			}

			return achievementData as T;
		}

		public new SHTileModel GetTile(int tileId)
		{
			return base.GetTile(tileId) as SHTileModel;
		}

		public new SHTileModel GetTile(int i, int j)
		{
			return base.GetTile(i, j) as SHTileModel;
		}

		public new SHTileModel GetTileInDirection(SHUnit selectedUnit, UnitDirections8 dir)
		{
			return base.GetTileInDirection(selectedUnit, dir) as SHTileModel;
		}

		public new SHUnit GetUnit(int id)
		{
			return base.GetUnit(id) as SHUnit;
		}

		/// <summary>
		/// Searches game units first, then object units. Tyranid units are made with an empty
		/// unique id, so an empty argument can match one of them.
		/// </summary>
		public SHUnit GetUnitByUniqueId(string id)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.UniqueId == id)
				{
					return unit;
				}
			}

			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.UniqueId == id)
				{
					return objectUnit;
				}
			}

			return null;
		}
		
		/// <summary>
		/// Returns the first unit of that class, checking game units before object units.
		/// </summary>
		public SHUnit GetUnitByClass(UnitClassID classID)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.ClassID == classID)
				{
					return unit;
				}
			}

			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.ClassID == classID)
				{
					return objectUnit;
				}
			}

			return null;
		}

		/// <summary>
		/// Logs a warning on every call, then returns the first match, game units before object
		/// units.
		/// </summary>
		public SHUnit GetUnitBySHID(UnitSHID id)
		{
			Debugger.LW("Calling GetUnitBySHID: " + id + ". SHID is not guaranteed to be unique ! Consider using GetUnitByUniqueId, if it's not an object unit. If it's Intro, SoD, or MoP campaign, this message is ok.");

			foreach (SHUnit unit in Units)
			{
				if (unit.SHID == id)
				{
					return unit;
				}
			}

			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.SHID == id)
				{
					return objectUnit;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches by the kit id's enum name and checks game units only.
		/// </summary>
		public SHUnit FindUnitWithItem(WeaponKitID item)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.GetItem(item.ToString()) != null)
				{
					return unit;
				}
			}

			return null;
		}

		/// <summary>
		/// False as soon as the player has a living non-object unit that is still free.
		/// </summary>
		public bool AllUnitsPlacedForPlayer(Player player)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.ObjectUnit)
				{
					continue;
				}

				if (unit.OwnerId != player.Id)
				{
					continue;
				}
				
				if (!unit.IsDead() && unit.IsFree())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Dead marines and marines in delayed squads do not block the result; any other free
		/// living marine without a deploy tile does.
		/// </summary>
		public bool AllTerminatorsDeployed()
		{
			foreach (SHUnit unit in Units)
			{
				if (!unit.IsFree())
				{
					continue;
				}
				
				if (unit.ObjectUnit)
				{
					continue;
				}

				if (unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (unit.Squad.DelayedDeployMode)
				{
					continue;
				}
				
				if (!unit.IsDead() && unit.TileToDeploy == null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True if a marine who left the map carries an object item with this id, or an object unit
		/// whose SHID name equals the id has left.
		/// </summary>
		public bool ObjectHasExited(string id)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}
				
				if (!unit.ExitedMap)
				{
					continue;
				}
				
				// The carried object item is compared by its Id string.
				SHKit item = unit.GetUnitObjectItem();
				if (item == null || item.Id != id)
				{
					continue;
				}

				return true;
			}

			// Object units that left on their own are matched by SHID name, not by item id.
			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.ExitedMap)
				{
					if (objectUnit.SHID.ToString() == id)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Same matching as ObjectHasExited, but counts every match in both lists.
		/// </summary>
		public int ObjectsExited(string id)
		{
			int count = 0;
			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (!unit.ExitedMap)
				{
					continue;
				}
				
				SHKit item = unit.GetUnitObjectItem();
				if (item == null || item.Id != id)
				{
					continue;
				}

				count++;
			}

			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.ExitedMap)
				{
					if (objectUnit.SHID.ToString() == id)
					{
						count++;
					}
				}
			}

			return count;
		}

		/// <summary>
		/// True if any marine left the map after finishing a sample extraction.
		/// </summary>
		public bool SampleHasExited()
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}
				
				if (!unit.ExitedMap)
				{
					continue;
				}
				
				if (!unit.ExtractedSample)
				{
					continue;
				}

				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Hands the command text to the non-saved command manager and returns its result.
		/// </summary>
		public bool ExecuteCommand(string command)
		{
			return commandManager.Execute(command);
		}
		
		/// <summary>
		/// Living tyranid units linked to the blip, placed or not; the blip itself is left out.
		/// </summary>
		public List<SHUnit> GetAllUnitsForBlip(SHUnit blip)
		{
			List<SHUnit> result = new List<SHUnit>();

			foreach (SHUnit unit in Units)
			{
				if (unit.IsDead() || unit.Faction == UnitFaction.Faction1 || unit.ClassID == UnitClassID.Blip)
				{
					continue;
				}

				if (unit.BlipId != blip.Id)
				{
					continue;
				}

				result.Add(unit);
			}

			return result;
		}

		/// <summary>
		/// Linked units that are still free, meaning not yet on the board.
		/// </summary>
		public List<SHUnit> GetUnplacedUnitsForBlip(SHUnit blip)
		{
			List<SHUnit> result = new List<SHUnit>();

			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction2)
				{
					continue;
				}

				if (unit.ClassID == UnitClassID.Blip)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (!unit.IsFree())
				{
					continue;
				}

				if (unit.BlipId != blip.Id)
				{
					continue;
				}

				result.Add(unit);
			}

			return result;
		}

		/// <summary>
		/// Linked units already on the board.
		/// </summary>
		public List<SHUnit> GetPlacedUnitsForBlip(SHUnit blip)
		{
			List<SHUnit> result = new List<SHUnit>();

			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction2)
				{
					continue;
				}

				if (unit.ClassID == UnitClassID.Blip)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (unit.IsFree())
				{
					continue;
				}

				if (unit.BlipId != blip.Id)
				{
					continue;
				}

				result.Add(unit);
			}

			return result;
		}

		/// <summary>
		/// Kills every free living unit still linked to the blip after clearing its link; placed
		/// units keep their link.
		/// </summary>
		public void DetachUnitsForBlip(SHUnit blip)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != UnitFaction.Faction2)
				{
					continue;
				}

				if (unit.ClassID == UnitClassID.Blip)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (!unit.IsFree())
				{
					continue;
				}

				if (unit.BlipId != blip.Id)
				{
					continue;
				}

				unit.BlipId = -1;
				unit.KillUnit();
			}
		}

		/// <summary>
		/// First AI-controlled player, or null when every player is human.
		/// </summary>
		public Player GetAIPlayer()
		{
			foreach (Player player in Combat.PlayerManager.Players)
			{
				if (player.Controller == UnitControllerType.AI)
				{
					return player;
				}
			}

			return null;
		}

		/// <summary>
		/// First human-controlled player, or null.
		/// </summary>
		public Player GetHumanPlayer()
		{
			foreach (Player player in Combat.PlayerManager.Players)
			{
				if (player.Controller == UnitControllerType.Player)
				{
					return player;
				}
			}

			return null;
		}

		/// <summary>
		/// First object unit whose SHID is CAT, or null.
		/// </summary>
		public SHUnit GetCat()
		{
			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.SHID == UnitSHID.CAT)
				{
					return objectUnit;
				}
			}

			return null;
		}
		
		/// <summary>
		/// First object unit with this object id that is still free, meaning not on the board or
		/// carried.
		/// </summary>
		public SHUnit GetFreeObjectUnit(string objectId)
		{
			foreach (SHUnit objectUnit in ObjectUnits)
			{
				if (objectUnit.ObjectUnit)
				{
					if (objectUnit.GetObjectId() == objectId)
					{
						if (objectUnit.IsFree())
						{
							return objectUnit;
						}
					}
				}
			}

			return null;
		}

		public void GameLogMessage(string message)
		{
			gameLog.Add(message);
		}

		/// <summary>
		/// Entry tiles of lurk places that hold at least one unit.
		/// </summary>
		public ArrayList GetLurkTilesWithUnits()
		{
			ArrayList result = new ArrayList();
			foreach (LurkPlace lurkPlace in GenestealerData.LurkPlaces.Values)
			{
				if (lurkPlace.Units.Count > 0)
				{
					result.Add(lurkPlace.EntryPoint);
				}
			}

			return result;
		}

		/// <summary>
		/// Entry tiles of lurk places where a blip may be placed now.
		/// </summary>
		public ArrayList GetAvailableLurkPlacesTiles()
		{
			ArrayList result = new ArrayList();
			foreach (LurkPlace lurkPlace in GenestealerData.LurkPlaces.Values)
			{
				if (!lurkPlace.IsAvailableToPlace())
				{
					continue;
				}
				
				result.Add(lurkPlace.EntryPoint);
			}

			return result;
		}

		/// <summary>
		/// Living blips on the board, taken from the shared AI unit list rather than from the
		/// model's Units.
		/// </summary>
		public ArrayList GetAliveBlips()
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Singleton<PS3.AISharedData>.Instance.AIUnits)
			{
				if (aiunit.ClassID != UnitClassID.Blip)
				{
					continue;
				}

				if (aiunit.IsDead())
				{
					continue;
				}

				if (aiunit.IsFree())
				{
					continue;
				}

				if (aiunit.Faction != UnitFaction.Faction2)
				{
					continue;
				}

				resultUnits.Add(aiunit);
			}

			return resultUnits;
		}
		
		/// <summary>
		/// Living non-object units of a faction that are not out of play and not in a delayed
		/// squad; free units are included.
		/// </summary>
		public ArrayList GetAliveGameUnits(UnitFaction faction)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.IsDead())
				{
					continue;
				}

				if (aiunit.Faction != faction)
				{
					continue;
				}

				if (aiunit.ObjectUnit)
				{
					continue;
				}

				if (aiunit.IsOutOfPlay())
				{
					continue;
				}

				if (aiunit.Squad != null && aiunit.Squad.DelayedDeployMode)
				{
					continue;
				}

				resultUnits.Add(aiunit);
			}

			return resultUnits;
		}

		/// <summary>
		/// True unless a living, in-play, non-object unit of the faction outside delayed squads is
		/// still free; a faction with no such units gives true.
		/// </summary>
		public bool GetGameUnitsDeployed(UnitFaction faction)
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.Faction != faction)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (unit.ObjectUnit)
				{
					continue;
				}

				if (unit.IsOutOfPlay())
				{
					continue;
				}

				if (unit.Squad != null && unit.Squad.DelayedDeployMode)
				{
					continue;
				}

				if (unit.IsFree())
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Like GetAliveGameUnits, but also drops unconscious and free units; it does not check
		/// IsOutOfPlay.
		/// </summary>
		public ArrayList GetAliveConsciousGameUnits(UnitFaction faction)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.IsDead())
				{
					continue;
				}

				if (aiunit.Unconscious)
				{
					continue;
				}

				if (aiunit.IsFree())
				{
					continue;
				}

				if (aiunit.Faction != faction)
				{
					continue;
				}

				if (aiunit.ObjectUnit)
				{
					continue;
				}

				if (aiunit.Squad != null && aiunit.Squad.DelayedDeployMode)
				{
					continue;
				}

				resultUnits.Add(aiunit);
			}

			return resultUnits;
		}

		/// <summary>
		/// Dead units that died on the map; units that left the map are not counted as dead.
		/// </summary>
		public ArrayList GetDeadGameUnits(UnitFaction faction)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.Faction != faction)
				{
					continue;
				}

				if (aiunit.ObjectUnit)
				{
					continue;
				}

				if (aiunit.Squad != null && aiunit.Squad.DelayedDeployMode)
				{
					continue;
				}

				// A unit counts here only if it is dead and did not leave the map.
				if (aiunit.IsDead() && !aiunit.ExitedMap)
				{
					resultUnits.Add(aiunit);
				}
			}

			return resultUnits;
		}

		/// <summary>
		/// Every unit that left the map, of either faction.
		/// </summary>
		public List<SHUnit> GetExitUnits()
		{
			List<SHUnit> resultUnits = new List<SHUnit>();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.ExitedMap)
				{
					resultUnits.Add(aiunit);
				}
			}

			return resultUnits;
		}

		/// <summary>
		/// Marines marked as revived.
		/// </summary>
		public List<SHUnit> GetRevivedUnits()
		{
			List<SHUnit> resultUnits = new List<SHUnit>();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (aiunit.Revived)
				{
					resultUnits.Add(aiunit);
				}
			}

			return resultUnits;
		}

		/// <summary>
		/// All non-object units the player owns, dead or alive.
		/// </summary>
		public ArrayList GetGameUnitsByPlayer(Player pl)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.OwnerId != pl.Id)
				{
					continue;
				}

				if (aiunit.ObjectUnit)
				{
					continue;
				}

				resultUnits.Add(aiunit);
			}

			return resultUnits;
		}

		/// <summary>
		/// The player's living non-object units outside delayed squads.
		/// </summary>
		public ArrayList GetGameAliveUnitsByPlayer(Player pl)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit unit in Units)
			{
				if (unit.OwnerId != pl.Id)
				{
					continue;
				}

				if (unit.ObjectUnit)
				{
					continue;
				}

				if (unit.IsDead())
				{
					continue;
				}

				if (unit.Squad != null && unit.Squad.DelayedDeployMode)
				{
					continue;
				}

				resultUnits.Add(unit);
			}

			return resultUnits;
		}

		/// <summary>
		/// All non-object units of a faction, dead or alive.
		/// </summary>
		public ArrayList GetGameUnitsByFaction(UnitFaction faction)
		{
			ArrayList resultUnits = new ArrayList();
			foreach (SHUnit aiunit in Units)
			{
				if (aiunit.Faction != faction)
				{
					continue;
				}

				if (aiunit.ObjectUnit)
				{
					continue;
				}

				resultUnits.Add(aiunit);
			}

			return resultUnits;
		}

		/// <summary>
		/// The current player if human; otherwise the first human player in the list, or null.
		/// </summary>
		public Player GetCurrentOrNonAIPlayer()
		{
			Player cur = Combat.TurnController.GetCurrentPlayer();
			if (cur.Controller == UnitControllerType.Player)
			{
				return cur;
			}

			foreach (Player pl in Combat.PlayerManager.Players)
			{
				if (pl.Controller == UnitControllerType.Player)
				{
					return pl;
				}
			}

			return null;
		}

		/// <summary>
		/// Tiles that have at least one meta object of type T.
		/// </summary>
		public List<SHTileModel> GetTilesWithMetaObject<T>() where T : BaseTileMetadata
		{
			List<SHTileModel> resultTiles = new List<SHTileModel>();

			foreach (SHTileModel tile in Grid.Tiles)
			{
				List<T> metaobj = tile.Meta.FindMetaObjects<T>();
				if (metaobj.Count > 0)
				{
					resultTiles.Add(tile);
				}
			}

			return resultTiles;
		}
		
		/// <summary>
		/// Searches only the level objects that are SHDoor instances.
		/// </summary>
		public SHDoor GetDoorByClientId(string id)
		{
			foreach (LevelObject lo in LevelObjects.Values)
			{
				SHDoor stealerDoor = lo as SHDoor;
				if (stealerDoor == null)
				{
					continue;
				}
				if (stealerDoor.ClientID == id)
				{
					return stealerDoor;
				}
			}

			return null;
		}

		/// <summary>
		/// Lists the empty tiles where this squad's units may deploy, taken from enabled deploy
		/// zones that accept the squad.
		/// </summary>
		public List<SHTileModel> GetMarineSpawnPoints(Squad squad)
		{
			List<SHTileModel> result = new List<SHTileModel>();

			// Read once, before the zones are checked, and used in the tile filter below.
			bool allUnitsPlaced = squad.AreAllUnitsPlaced();

			foreach (DeployZoneEntity zoneEntity in DeployZones)
			{
				if (!zoneEntity.Enabled)
				{
					continue;
				}

				if (!zoneEntity.HasSquad(squad))
				{
					continue;
				}

				if (zoneEntity.OneUnitOnly && zoneEntity.IsOccupied())
				{
					continue;
				}

				// A one-squad zone is skipped if another squad already uses it. It is also skipped
				// if it is empty while this squad already holds another one-squad zone, so a squad
				// never spreads across two such zones.
				if (zoneEntity.OneSquadOnly)
				{
					bool oneSquadOnlyCheck = zoneEntity.HasOtherSquad(squad) || (!zoneEntity.IsOccupied() && ExistOneSquadZonesOccupiedBySquad(squad));
					if (oneSquadOnlyCheck)
					{
						continue;
					}
				}

				foreach (SHTileModel tile in zoneEntity.Tiles)
				{
					if (!tile.IsEmpty())
					{
						continue;
					}

					// once all units are placed, only tiles already chosen for deploy are offered
					if (tile.UnitToDeploy == null && allUnitsPlaced)
					{
						continue;
					}

					// Zones can share tiles, so each tile is added only once.
					if (!result.Contains(tile))
					{
						result.Add(tile);
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// Applies the same zone rules as GetMarineSpawnPoints and returns the first zone that
		/// passes, or null.
		/// </summary>
		public DeployZoneEntity GetDeployZoneForSquad(Squad squad)
		{
			foreach (DeployZoneEntity zoneEntity in DeployZones)
			{
				if (!zoneEntity.Enabled)
				{
					continue;
				}

				if (!zoneEntity.HasSquad(squad))
				{
					continue;
				}

				if (zoneEntity.OneUnitOnly && zoneEntity.IsOccupied())
				{
					continue;
				}

				if (zoneEntity.OneSquadOnly)
				{
					bool oneSquadOnlyCheck = zoneEntity.HasOtherSquad(squad) || (!zoneEntity.IsOccupied() && ExistOneSquadZonesOccupiedBySquad(squad));
					if (oneSquadOnlyCheck)
					{
						continue;
					}
				}
				
				return zoneEntity;
			}
			
			return null;
		}

		/// <summary>
		/// Runs before each action and resets per-unit state that the coming action ends. Each step
		/// is skipped for the action types that must keep that state.
		/// </summary>
		public override void BeforeAction()
		{
			bool isUnitSelect = Combat.ActionResolver.CurrentAction is SelectUnitAction;
			bool isTurnAction = Combat.ActionResolver.CurrentAction is TurnUnitAction;
			bool isMove = Combat.ActionResolver.CurrentAction is SHMoveAction;
			
			// Selecting a unit leaves all turn state untouched.
			if (isUnitSelect)
			{
				return;
			}

			ActivateItemAction activateAction = Combat.ActionResolver.CurrentAction as ActivateItemAction;

			// Turning and moving keep the free turn and the free shot; other actions clear the
			// free turn, and all but item activation also clear the free shot.
			if (!isTurnAction && !isMove)
			{
				CheckResetFreeTurn(); // reset free turn, unless turning or moving
				
				if (activateAction == null)
				{
					CheckClearFreeShot(); // clear free shot of the current unit, if no item activation
				}
			}

			turnJustStarted = false;

			// A marine acting ends the chance to retry the command point roll.
			CheckRetryCP();

			// Ending the turn stops here, so extraction, overwatch and sustained fire are kept.
			bool isNextTurn = Combat.ActionResolver.CurrentAction is NextTurnAction;
			if (isNextTurn)
			{
				return;
			}

			bool isRetrying = Combat.ActionResolver.CurrentAction is RetryCPAction;
			if (!isRetrying)
			{
				CheckStopExtraction();
			}

			bool isUnjamming = Combat.ActionResolver.CurrentAction is UnjamAction;
			if (!isUnjamming)
			{
				CheckResetOverwatch();
			}

			// Sustained fire is kept when a non-weapon item is activated or a weapon with range
			// other than 1 is fired; any other action resets it.
			if (activateAction == null || (activateAction.GetUnitItemAsWeapon() != null && activateAction.GetUnitItemAsWeapon().Range == 1))
			{
				ResetSustainedFires();
			}

			// The rest applies only to a human-controlled Faction2 unit.
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null || currentUnit.Faction != UnitFaction.Faction2)
			{
				return;
			}

			if (currentUnit.Controller == UnitControllerType.AI)
			{
				return;
			}
			
			// Activation passes to the current unit except while placing blip units from the
			// stack, revealing a blip or using cheat placement.
			bool isPlacingUnitForBlip = Combat.ActionResolver.CurrentAction is PlaceUnitAction && Instance.IsPhase<PlaceBlipsFromStackPhase>();
			bool isRevealingJustActivated = Instance.IsPhase<BlipRevealPhase>();
			bool isRevealing = Combat.ActionResolver.CurrentAction is BlipRevealAction;
			bool isCheatDeploy = Combat.ActionResolver.CurrentAction is CheatPlaceUnitAction;
			
			if (!isPlacingUnitForBlip && !isRevealing && !isRevealingJustActivated && !isCheatDeploy)
			{
				CheckGenestealerActivation(currentUnit);
			}
		}

		/// <summary>
		/// Runs after each action: updates servo skull facing, runs the after-action triggers and
		/// refills the blip stack. It also ends blip placement when no blips are left and tries
		/// auto-unjam during Faction2 turns.
		/// </summary>
		public override void AfterAction()
		{
			UpdateServoSkullDirections();

			MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnAfterAction);

			// regenerates the stack if there were predefined limits, and the game ran out of blips from the stack
			if (genestealerData.BlipStack.Count == 0 && genestealerData.RefillStack)
			{
				genestealerData.RegenerateStack();
			}

			// Once no blips remain available, stack placement ends and normal play resumes.
			PlaceBlipsFromStackPhase placeBlipsFromStackPhase = GetPhase<PlaceBlipsFromStackPhase>();
			if (placeBlipsFromStackPhase != null)
			{
				if (genestealerData.GetAvailableBlipsCount() == 0)
				{
					Instance.SetPhase(new GamePhase());
				}
			}

			// During the genestealer turn, marines try to auto-unjam after every action except
			// selecting and moving.
			bool select = Combat.ActionResolver.CurrentAction is SelectUnitAction;
			bool move = Combat.ActionResolver.CurrentAction is SHMoveAction;
			if (SHTurnController.Instance.GetCurrentPlayer().Faction == UnitFaction.Faction2 && !select && !move)
			{
				TryAutoUnjam(false);
			}
		}

		/// <summary>
		/// Clears the selected-this-turn flag on every non-object unit.
		/// </summary>
		public void ResetSelectedUnits()
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.ObjectUnit)
				{
					continue;
				}

				unit.SelectedOnTurn = false;
			}
		}

		/// <summary>
		/// Rolls a new CP value with the bounds 1 and maxCP + 1; with a maximum of 0 or less, CP is
		/// set to 0. The fixed Intro level on turn 1 and the cheat then override the roll.
		/// </summary>
		public void RegenerateCP(bool retry)
		{
			RetryCP = false;
			int maxCP = GetMaxCP();
			if (maxCP > 0)
			{
				SetCP(Combat.Random.Next(1, maxCP + 1));
			}
			else
			{
				SetCP(0);
			}

			// For the named intro level in a single game, turn 1 always gets full CP.
			if (CurrentGameType == GameType.Single && SHTurnController.Instance.CurrentTurn == 1 && LevelName == "SinOfDamnation/Intro 1")
			{
				SetCP(GetMaxCP());
			}

			// The cheat sets CP to 666, beyond GetMaxCP; AddCP would later clamp it back down.
			if (Cheats.DevilCommander)
			{
				SetCP(666);
			}

			// Only a retry registers an event carrying the new CP.
			if (retry)
			{
				Combat.ActionResolver.RegisterResultEvent(new CommandPointsGeneratedEvent(CP));
			}
		}

		/// <summary>
		/// Single Hard allows 4, Single Impossible 2 and every other case 6. Space Wolves lose one,
		/// for example 4 - 1 = 3 on Hard.
		/// </summary>
		public int GetMaxCP()
		{
			int maxCP = 0;
			if (CurrentGameType == GameType.Single && CurrentGameDifficulty == GameDifficulty.Hard)
			{
				maxCP = 4;
			}
			else if (CurrentGameType == GameType.Single && CurrentGameDifficulty == GameDifficulty.Impossible)
			{
				maxCP = 2;
			}
			else
			{
				maxCP = 6;
			}

			if (chapter == UnitChapter.SpaceWolves)
			{
				maxCP--;
			}
			
			return maxCP;
		}

		/// <summary>
		/// Shots at a tile are passed on to its zone entity, if there is one.
		/// </summary>
		public void TrackShot(SHWeapon weapon, SHTileModel tile)
		{
			ZoneEntity zone = tile.GetZone<ZoneEntity>();
			if (zone != null)
			{
				zone.TrackShot(weapon);
			}
		}

		/// <summary>
		/// Reveals every non-dormant living blip standing on a tile the marines can see, each by a
		/// nested BlipRevealAction. Returns true if at least one was revealed.
		/// </summary>
		public bool CheckInvoluntaryRevealing()
		{
			bool result = false;
			ArrayList alivesBlips = GetAliveBlips();
			if (alivesBlips.Count == 0)
			{
				return result;
			}

			Dictionary<int, SHTileModel> marinesLos = ActionHelper.Instance.GetMarinesLosTiles();
			foreach (SHUnit blip in alivesBlips)
			{
				if (blip.Dormant)
				{
					continue;
				}

				if (marinesLos.ContainsKey(blip.SafeTileId))
				{
					BlipRevealAction action = new BlipRevealAction(blip, false);

					action.ExecuteNested();

					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Called when play passes between players. It sends turn-end achievements and may close
		/// the mission phase. It then starts the marine or genestealer turn, or before the mission
		/// turn only prepares genestealer spawning.
		/// </summary>
		public override void OnNextPlayerTurn(Player oldPlayer, Player newPlayer, bool forced)
		{
			// Achievements count a turn end only on a real change of player, and only from the
			// mission turn on.
			if (oldPlayer != newPlayer)
			{
				if (SHTurnController.Instance.TurnsCount >= SHTurnController.Instance.MissionTurn)
				{
					AchievementsHelper.SendTurnEndedMessage();
				}
			}

			// The mission phase ends before a marine turn only if marines already had a turn
			// outside coop, or the genestealers just played in coop.
			if (newPlayer.Faction == UnitFaction.Faction1 && SHTurnController.Instance.TurnsCount >= SHTurnController.Instance.MissionTurn)
			{
				if (SHTurnController.Instance.TurnsCount >= SHTurnController.Instance.MissionTurn)
				{
					if ((CurrentGameType != GameType.NetworkCOOP && marinesHadTurn) ||
						(CurrentGameType == GameType.NetworkCOOP && genestealersTurn))
					{
						MissionPhaseEnds();
					}
				}

				// Marine turns do not start during unit placement; in coop they start only after a
				// genestealer turn.
				if (!IsPhase<PlaceUnitsPhase>())
				{
					if (CurrentGameType != GameType.NetworkCOOP || genestealersTurn)
					{
						MarinesTurnStarts();
					}
				}
			}
			else if (newPlayer.Faction == UnitFaction.Faction2 && SHTurnController.Instance.TurnsCount >= SHTurnController.Instance.MissionTurn)
			{
				// From the mission turn on, a Faction2 turn runs its full start, including the
				// dormancy check.
				GSTurnStarts();
			}
			else if (newPlayer.Faction == UnitFaction.Faction2)
			{
				// Before the mission turn, Faction2 only prepares blip spawning.
				GSCommonPrepare();
			}
		}

		/// <summary>
		/// Logs the turn, raises the turn number and, on the first marine turn after the
		/// genestealers, rolls command points. Then it advances extractions and runs the marine
		/// turn-start triggers.
		/// </summary>
		public void MarinesTurnStarts()
		{
			SHModel.Instance.GameLogMessage("[00ff00]" + Localizer.GetText("GAME_TEXT_SHMODEL_TERMINATORTURN") + "[-]");
			marinesHadTurn = true;
			turnJustStarted = true;
			// In coop, a second marine player in a row gets marinesFirstTurn false, so CP is not
			// rolled again.
			if (genestealersTurn)
			{
				marinesFirstTurn = true;
			}
			else
			{
				marinesFirstTurn = false;
			}

			genestealersTurn = false;
			SHTurnController.Instance.CurrentTurn++;

			if (marinesFirstTurn)
			{
				GenerateCommandPoints();
			}

			HandleExtractionCounters();
			MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnSpaceMarineTurnStart);
		}

		/// <summary>
		/// Marks the genestealer turn, logs it, runs its triggers, rolls for dormant units and
		/// prepares spawning.
		/// </summary>
		public void GSTurnStarts()
		{
			genestealersTurn = true;
			SHModel.Instance.GameLogMessage("[00ff00]" + Localizer.GetText("GAME_TEXT_SHMODEL_GENESTEALERTURN") + "[-]");
			MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnTyranidTurnStart);
			CheckDormantUnits();
			GSCommonPrepare();
		}

		/// <summary>
		/// Counts genestealers still in play: blip capacities plus other living Faction2 units,
		/// stack contents, the first blip's capacity and discarded genestealers. Gives 0 outside
		/// the Game state.
		/// </summary>
		public int GetGenestealersLeft()
		{
			int alive = 0;
			if (Combat.State != CombatState.Game)
			{
				return alive;
			}

			ArrayList units = GetAliveGameUnits(UnitFaction.Faction2);
			// A blip counts as its capacity, for example 3, while any other living Faction2 unit
			// counts as 1.
			foreach (SHUnit unit in units)
			{
				if (unit.ClassID == UnitClassID.Blip)
				{
					alive += unit.BlipCapacity;
				}
				else
				{
					alive++;
				}
			}

			int btm = 0;
			foreach (int num in genestealerData.BlipStack)
			{
				btm += num;
			}

			if (SHModel.Instance.FirstBlipUnit != null)
			{
				alive += SHModel.Instance.FirstBlipUnit.BlipCapacity;
			}

			// For this named level, a fixed 44 is added to the stack total while EmptyCount is
			// zero.
			if (levelName == "SinOfDamnation/Mission 10")
			{
				if (genestealerData.EmptyCount == 0)
				{
					btm += 44;
				}
			}

			int total = alive + btm + discartedGSCount;
			
			return total;
		}
		
		/// <summary>
		/// Resets sustained fire on every weapon of the current marine; other units are left alone.
		/// </summary>
		private void ResetSustainedFires()
		{
			SHUnit currentUnit = TurnController.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			if (currentUnit.IsDead())
			{
				return;
			}

			if (currentUnit.Faction != UnitFaction.Faction1)
			{
				return;
			}

			foreach (SHUnitItem item in currentUnit.GetItems<SHUnitItem>())
			{
				SHWeapon wpn = item as SHWeapon;
				if (wpn == null)
				{
					continue;
				}

				wpn.ResetSustainedFire();
			}
		}

		/// <summary>
		/// Only one friendly unit can be active for the turn: others lose activation and the
		/// current unit gains it.
		/// </summary>
		private void CheckGenestealerActivation(SHUnit currentUnit)
		{
			foreach (SHUnit unit in GetAliveGameUnits(currentUnit.Faction))
			{
				if (unit == currentUnit)
				{
					continue;
				}

				if (unit.ActiveForTurn)
				{
					unit.DeactivateForTurn();
				}
			}

			currentUnit.ActivateForTurn();
		}
		
		/// <summary>
		/// Moves the cat, when it is on the board, to a random tile from GetCatMoveTiles by a
		/// nested move action.
		/// </summary>
		private void MoveCat()
		{
			SHUnit cat = GetCat();
			if (cat == null)
			{
				return;
			}

			if (cat.IsFree())
			{
				return;
			}

			List<SHTileModel> catMoveTiles = GetCatMoveTiles(cat);

			if (catMoveTiles.Count == 0)
			{
				return;
			}

			SHTileModel dest = catMoveTiles[Combat.Random.Next(catMoveTiles.Count)];
			SHMoveAction moveAction = new SHMoveAction(cat, dest, TurnType.None);
			moveAction.ExecuteNested();
		}

		/// <summary>
		/// Searches the tiles the cat can reach with its AP, leaves out its own tile and keeps only
		/// the nodes whose AP equals the highest AP found.
		/// </summary>
		private List<SHTileModel> GetCatMoveTiles(SHUnit cat)
		{
			Dictionary<int, GamePathNode> closedList;
			PathHelper.Instance.SearchForTiles(cat.SafeTile, cat, cat.AP, cat.Direction, false, null, out closedList);

			List<GamePathNode> pathNodes = new List<GamePathNode>();
			// If only the start tile is reached, maxAP stays at int.MinValue and the result is
			// empty, so MoveCat does nothing.
			int maxAP = int.MinValue;
			foreach (GamePathNode node in closedList.Values)
			{
				if (node.Tile == cat.SafeTile)
				{
					continue;
				}

				if (node.AP > maxAP)
				{
					maxAP = node.AP;
				}

				pathNodes.Add(node);
			}

			List<SHTileModel> result = new List<SHTileModel>();

			foreach (GamePathNode node in pathNodes)
			{
				if (node.AP == maxAP)
				{
					result.Add(node.Tile);
				}
			}

			return result;
		}

		/// <summary>
		/// True if the squad already holds some enabled one-squad zone.
		/// </summary>
		private bool ExistOneSquadZonesOccupiedBySquad(Squad squad)
		{
			foreach (DeployZoneEntity zoneEntity in DeployZones)
			{
				if (!zoneEntity.Enabled)
				{
					continue;
				}

				if (!zoneEntity.OneSquadOnly)
				{
					continue;
				}

				if (!zoneEntity.HasThisSquad(squad))
				{
					continue;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Refreshes the facing of every object unit that has servo skull logic.
		/// </summary>
		private void UpdateServoSkullDirections()
		{
			foreach (SHUnit unit in objectUnits)
			{
				if (unit.ServoSkullLogic != null)
				{
					unit.ServoSkullLogic.UpdateDirection();
				}
			}
		}

		/// <summary>
		/// Wakes dormant, unfrozen Faction2 units. Those marked AttackWake always wake; the rest
		/// wake only when a roll with the bounds 1 and 7 comes up 6. Wakings are logged and
		/// followed by a reveal check.
		/// </summary>
		private void CheckDormantUnits()
		{
			int awoken = 0;
			int awokenAttacking = 0;
			foreach (SHUnit unit in GetAliveGameUnits(UnitFaction.Faction2))
			{
				if (unit.Frozen)
				{
					continue;
				}

				if (!unit.Dormant)
				{
					continue;
				}

				if (unit.AttackWake)
				{
					unit.SetWake();
					awokenAttacking++;
					continue;
				}

				// Each remaining dormant unit gets its own roll.
				int result = Combat.Random.Next(1, 7);
				if (result == 6)
				{
					unit.SetWake();
					awoken++;
				}
			}

			if (awoken > 0)
			{
				GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHMODEL_DORMANT_AWAKEN"), awoken.ToString()));
			}

			if (awokenAttacking > 0)
			{
				GameLogMessage(string.Format(Localizer.GetText("GAME_TEXT_SHMODEL_DORMANT_AWAKEN_ATTACK"), awokenAttacking.ToString()));
			}

			// A reveal check, an event and a fresh unit selection follow only if something woke.
			if (awoken > 0 || awokenAttacking > 0)
			{
				CheckInvoluntaryRevealing();
				Combat.ActionResolver.RegisterResultEvent(new UnitsAwakenedEvent(awoken, awokenAttacking));
				SHTurnController.Instance.SelectUnit();
			}
		}

		/// <summary>
		/// Unfreezes living Faction2 units that are frozen, at the end of each mission phase.
		/// </summary>
		private void ClearFrozenUnits()
		{
			foreach (SHUnit unit in GetAliveGameUnits(UnitFaction.Faction2))
			{
				if (!unit.Frozen)
				{
					continue;
				}

				unit.SetUnfrozen();
			}
		}

		/// <summary>
		/// False during placement. Otherwise true only when every Faction1 unit is dead and none
		/// left the map; with no Faction1 units it is also true.
		/// </summary>
		private bool CheckAllMarinesDead()
		{
			if (!UnitsPlaced)
			{
				return false;
			}

			foreach (SHUnit unit in units)
			{
				if (unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (!unit.IsDead())
				{
					return false;
				}

				if (unit.ExitedMap)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Decides if the tyranids are wiped out. It never says so while the stack can refill,
		/// stack blips remain with BlipsGame above zero, or genestealers were discarded.
		/// </summary>
		private bool CheckAllGenestealersDead()
		{
			if (!UnitsPlaced)
			{
				return false;
			}

			if (genestealerData.RefillStack)
			{
				return false;
			}

			if (genestealerData.BlipStack.Count > 0)
			{
				if (genestealerData.BlipsGame > 0)
				{
					return false;
				}
			}

			if (discartedGSCount > 0)
			{
				return false;
			}

			foreach (SHUnit unit in units)
			{
				if (unit.Faction != UnitFaction.Faction2)
				{
					continue;
				}

				if (!unit.IsDead())
				{
					// A free genestealer outside a lurk place is ignored if its blip is gone,
					// dead, or in a lurk place it cannot enter from.
					if (unit.IsFree() && unit.ClassID != UnitClassID.Blip && unit.LurkPlace == null) // find those with blips
					{
						SHUnit blip = GetUnit(unit.BlipId);
						if (blip == null || blip.IsDead() || (blip.LurkPlace != null && !blip.LurkPlace.IsAvailableToEnterFrom(blip)))
						{
							continue;
						}
					}

					// A unit in a lurk place it cannot enter from does not count as alive.
					if (unit.LurkPlace != null && !unit.LurkPlace.IsAvailableToEnterFrom(unit))
					{
						continue;
					}
					
					// Any other living Faction2 unit means the tyranids are still in the game.
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Ends the game for a player who was revoked: the opposite faction wins and the revoked
		/// player loses.
		/// </summary>
		public void ApplyRevokedState(int revokedId)
		{
			State = CombatState.Finished;
			revoked = true;
			// Players are found by network id, written as an invariant-culture string.
			Player revokedPlayer = Combat.PlayerManager.GetPlayerByNetworkId(revokedId.ToString(CultureInfo.InvariantCulture));
			Player remainedPlayer = Combat.PlayerManager.GetPlayerByFaction(GetOppositeFaction(revokedPlayer.Faction));

			Combat.PlayerManager.SetPlayerWon(remainedPlayer);
			Combat.PlayerManager.SetPlayerLost(revokedPlayer);
		}
		
		private void CheckGameOverBySMDead()
		{
			bool smKilled = CheckAllMarinesDead();
			if (smKilled)
			{
				State = CombatState.Finished;
				Combat.PlayerManager.SetPlayerWon(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2));
				Combat.PlayerManager.SetPlayerLost(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1));
			}
		}

		private void CheckGameOverByGSDead()
		{
			bool gsKilled = CheckAllGenestealersDead();
			if (gsKilled)
			{
				State = CombatState.Finished;
				Combat.PlayerManager.SetPlayerWon(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1));
				Combat.PlayerManager.SetPlayerLost(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2));
			}
		}

		/// <summary>
		/// Checks in fixed order: marine wipe, tyranid wipe, then trigger results. Each check runs
		/// only while the state is still Game, so a marine wipe found first decides the result.
		/// </summary>
		protected override void CheckGameOver()
		{
			if (Combat.State != CombatState.Game)
			{
				return;
			}

			CheckGameOverBySMDead();

			if (Combat.State == CombatState.Game)
			{
				CheckGameOverByGSDead();
			}
			
			if (Combat.State == CombatState.Game)
			{
				CheckTriggersFinishConditions();
			}

			// Messages go out for a draw or a finish, whichever check set it.
			if (Combat.State == CombatState.Draw || Combat.State == CombatState.Finished)
			{
				SendGameOverMessages();
			}
		}

		/// <summary>
		/// Applies the win state chosen by mission triggers; any other state changes nothing.
		/// </summary>
		private void CheckTriggersFinishConditions()
		{
			if (MissionControlManager.Instance.GameWinState == EvteLio.MissionControlSystem.MissionControlManager.GameWinStates.SpaceMarines)
			{
				Debugger.Log(DebugCategory.GameCore, "SM won (trigger)");
				State = CombatState.Finished;
				Combat.PlayerManager.SetPlayerWon(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1));
				Combat.PlayerManager.SetPlayerLost(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2));
			}
			else if (MissionControlManager.Instance.GameWinState == EvteLio.MissionControlSystem.MissionControlManager.GameWinStates.Tyranids)
			{
				Debugger.Log(DebugCategory.GameCore, "GS won (trigger)");
				State = CombatState.Finished;
				Combat.PlayerManager.SetPlayerWon(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction2));
				Combat.PlayerManager.SetPlayerLost(Combat.PlayerManager.GetPlayerByFaction(UnitFaction.Faction1));
			}
		}

		/// <summary>
		/// Sends the finished-mission achievement, then one stat message for a draw, win or loss
		/// depending on the combat type.
		/// </summary>
		private void SendGameOverMessages()
		{
			AchievementsHelper.SendMissionFinishedMessage();

			if (Combat.State == CombatState.Draw)
			{
				Core.MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.MissionDraw);
			}
			else if (Combat.State == CombatState.Finished)
			{
				Player winner = Combat.PlayerManager.GetWinner();

				if (winner.Faction == UnitFaction.Faction1)
				{
					if (Combat.CombatType == CombatTypes.Single)
					{
						// we will assume that in single player only space marines can win
						Core.MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.MissionWon, winner);
						// A single-player win opens the campaign's next mission.
						MissionData nextMission = CurrentGameType == GameType.Single ? MissionController.Instance.GetNextMission(levelName) : null;
						if (nextMission != null)
						{
							MissionController.Instance.UnlockMission(nextMission);
						}
					}
					else
					{
						Core.MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.MultiplayerMissionWon, winner);
					}
				}
				else
				{
					if (Combat.CombatType == CombatTypes.Single)
					{
						Core.MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.MissionLost, winner);
					}
					else
					{
						Core.MessageBroker.Instance.SendMessage(SystemQueues.StatMessages, this, StatMessages.MultiplayerMissionLost, winner);
					}
				}
			}
		}

		/// <summary>
		/// Clears overwatch on the current unit of either faction.
		/// </summary>
		private void CheckResetOverwatch()
		{
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			currentUnit.ResetOverwatch();
		}
		
		/// <summary>
		/// Lowers the extraction counter for each conscious marine on the board that is extracting,
		/// once per marine turn.
		/// </summary>
		private void HandleExtractionCounters()
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.IsFree() || unit.IsDead() || (!unit.Conscious) || unit.ObjectUnit || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (!unit.ExtractingSample)
				{
					continue;
				}

				unit.DecreaseExtractionCounter();
			}
		}

		/// <summary>
		/// Starts extraction for each conscious marine on the board that can extract, is not
		/// extracting or done, and stands in an extraction zone.
		/// </summary>
		private void CheckStartExtraction()
		{
			foreach (SHUnit unit in Units)
			{
				if (unit.IsFree() || unit.IsDead() || (!unit.Conscious) || unit.ObjectUnit || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (!unit.CanExtractSample())
				{
					continue;
				}

				if (unit.ExtractingSample || unit.ExtractedSample)
				{
					continue;
				}

				// The zone test uses the tile the marine stands on now.
				if (!unit.SafeTile.IsExtractionZone())
				{
					continue;
				}

				unit.StartExtraction();
			}
		}

		/// <summary>
		/// Any action other than a CP retry stops the current marine's extraction.
		/// </summary>
		private void CheckStopExtraction()
		{
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			if (currentUnit.IsFree() || currentUnit.IsDead() || (!currentUnit.Conscious) || currentUnit.ObjectUnit || currentUnit.Faction != UnitFaction.Faction1)
			{
				return;
			}

			if (!currentUnit.ExtractingSample)
			{
				return;
			}

			currentUnit.StopExtraction();
		}

		/// <summary>
		/// Clears the current unit's free turn for either faction.
		/// </summary>
		private void CheckResetFreeTurn()
		{
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			currentUnit.ResetFreeTurn();
		}
		
		/// <summary>
		/// Only marines lose their free shot here.
		/// </summary>
		private void CheckClearFreeShot()
		{
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			if (currentUnit.Faction == UnitFaction.Faction1)
			{
				currentUnit.ResetFreeShot();
			}
		}

		/// <summary>
		/// Closes a full round before the marines act: the timer is refilled, turn-scoped states
		/// are cleared, reveals and extraction are checked, end-of-turn triggers run and
		/// reinforcements are rolled.
		/// </summary>
		private void MissionPhaseEnds()
		{
			turnTimer = timerValue;

			DiscardLurkingBlips();
			MoveCat();
			ClearGuardAndOverwatchModes();
			ResetAutoUnjam();
			ClearTurnData();
			ClearFreeShots();
			ClearPsiPowers();
			ClearFrozenUnits();
			ClearAffectedTiles();
			CheckInvoluntaryRevealing();
			CheckStartExtraction();
			
			// Triggers run after the resets, so they see the state of the new round.
			MissionControlManager.Instance.ExecuteTrigger(TriggerType.OnTurnsEnd);

			// Reinforcements come last, so they can set a placement phase after the triggers.
			CheckReinforcements();
		}

		/// <summary>
		/// Works out how many blips spawn this turn: the lowest of the spawn count, available blips
		/// and free lurk space.
		/// </summary>
		private void GSCommonPrepare()
		{
			GenestealerData.ClearMustLurkBlips();
			int emptySpaces = GenestealerData.GetRemainingLurkSpace();
			// For example, spawn 3, available 5 and lurk space 2 give blipsCount 3 and spawn 2.
			int blipsCount = Math.Min(GenestealerData.GetSpawn(), genestealerData.GetAvailableBlipsCount());
			int spawn = Math.Min(emptySpaces, blipsCount);

			turnJustStarted = true;
			bool spawnLimited = emptySpaces < blipsCount;
			// Without lurking, blips that find no space are thrown away: in the example, 3 - 2 = 1
			// blip is discarded.
			if (!genestealerData.EnabledLurking && spawnLimited)
			{
				DiscardBlipsFromStack(blipsCount - emptySpaces);
			}

			if (spawn > 0)
			{
				// An open stack placement phase is kept instead of being replaced.
				if (!Instance.IsPhase<PlaceBlipsFromStackPhase>())
				{
					SetPhase(new PlaceBlipsFromStackPhase(false, spawn));
				}
			}

			RetryCP = false;
			GameAIManager.Instance.AITurnPrepare();
		}

		/// <summary>
		/// Rolls CP and allows one retry when the roll is below the maximum and a conscious living
		/// SpaceMarine-class unit exists.
		/// </summary>
		private void GenerateCommandPoints()
		{
			RegenerateCP(false);
			if (CP < GetMaxCP())
			{
				foreach (SHUnit unit in this.units)
				{
					if (!unit.IsDead() && !unit.Unconscious && unit.ClassID == UnitClassID.SpaceMarine)
					{
						RetryCP = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Tries to bring in the first delayed squad. It needs a spawn point for each unit and the
		/// roll plus CP to reach 3; with CP 0 the roll alone must be 3 or more.
		/// </summary>
		private void CheckReinforcements()
		{
			Squad reinforcements = GetDelayedSquad();
			if (reinforcements == null)
			{
				return;
			}

			List<SHTileModel> spawnPoints = GetMarineSpawnPoints(reinforcements);
			// Too few free spawn tiles delays the squad without a roll.
			if (spawnPoints.Count < reinforcements.Units.Count)
			{
				gameLog.Add(Localizer.GetText("GAME_TEXT_SHMODEL_REINFORCEMENTS_NOPOSITIONS"));
				return;
			}

			int result = Combat.Random.Next(1, 7);
			result += CP;
			if (result < 3)
			{
				gameLog.Add(Localizer.GetText("GAME_TEXT_SHMODEL_REINFORCEMENTS_DELAYED"));
				return;
			}

			Combat.ActionResolver.RegisterResultEvent(new ReinforcementArrivedEvent(reinforcements.Id));

			gameLog.Add(Localizer.GetText("GAME_TEXT_SHMODEL_REINFORCEMENTS_ARRIVES"));

			// The squad is cleared from delayed mode before its placement phase, so it now counts
			// as active.
			reinforcements.DelayedDeployMode = false;
			PlaceUnitsPhase placeUnitsPhase = new PlaceUnitsPhase(reinforcements);
			// Only this squad may be placed in this phase.
			placeUnitsPhase.ThisSquadOnly = true;
			SetPhase(placeUnitsPhase);
			
			AchievementsHelper.SendReinforcementMessage();
		}

		/// <summary>
		/// First squad still in delayed mode, or null.
		/// </summary>
		private Squad GetDelayedSquad()
		{
			foreach (Squad squad in squads)
			{
				if (squad.DelayedDeployMode)
				{
					return squad;
				}
			}

			return null;
		}

		/// <summary>
		/// A marine becoming current removes any pending CP retry.
		/// </summary>
		private void CheckRetryCP()
		{
			SHUnit currentUnit = SHTurnController.Instance.GetCurrentUnit();
			if (currentUnit == null)
			{
				return;
			}

			if (currentUnit.Faction == UnitFaction.Faction1)
			{
				RetryCP = false;
			}
		}

		/// <summary>
		/// Clears guard or overwatch on living marines that have either mode.
		/// </summary>
		private void ClearGuardAndOverwatchModes()
		{
			// reset guard mode
			foreach (SHUnit unit in units)
			{
				if (unit.IsDead() || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (unit.GuardMode || unit.OverwatchMode)
				{
					unit.ResetOverwatch();
				}
			}
		}

		/// <summary>
		/// Tries auto-unjam on every living marine, with no early stop, and returns true if any of
		/// them unjammed.
		/// </summary>
		public bool TryAutoUnjam(bool movement)
		{
			bool result = false;
			foreach (SHUnit unit in units)
			{
				if (unit.IsDead() || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				if (unit.TryAutoUnjam(movement))
				{
					result = true;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Clears the auto-unjam flag on living marines at the end of the round.
		/// </summary>
		private void ResetAutoUnjam()
		{
			// reset auto unjam flag
			foreach (SHUnit unit in units)
			{
				if (unit.IsDead() || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				unit.ResetAutoUnjam();
			}
		}

		/// <summary>
		/// Resets skip-turn and turn activation on every unit, dead or alive.
		/// </summary>
		private void ClearTurnData()
		{
			foreach (SHUnit unit in this.units)
			{
				unit.SkipTurn = false;
				unit.ResetActiveForTurn();
			}
		}

		/// <summary>
		/// Clears the free shot flag on living marines.
		/// </summary>
		private void ClearFreeShots()
		{
			// reset free shot flag
			foreach (SHUnit unit in units)
			{
				if (unit.IsDead() || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				unit.ResetFreeShot();
			}
		}

		/// <summary>
		/// With lurking disabled, every lurk place is emptied at the end of the round.
		/// </summary>
		private void DiscardLurkingBlips()
		{
			if (genestealerData.EnabledLurking)
			{
				return;
			}

			foreach (LurkPlace lurkPlace in genestealerData.LurkPlaces.Values)
			{
				lurkPlace.RemoveAll();
			}
		}

		/// <summary>
		/// Pulls count blips from the stack and adds each one's size to discartedGSCount. The stack
		/// is refilled first when it is empty and allowed to refill.
		/// </summary>
		private void DiscardBlipsFromStack(int count)
		{
			for (int i = count; i > 0; i--)
			{
				if (genestealerData.BlipStack.Count == 0 && genestealerData.RefillStack)
				{
					genestealerData.RegenerateStack();
				}

				int result = genestealerData.GetBlipFromStack();
				// A value of -1 means no blip was taken, so nothing is counted.
				if (result != -1)
				{
					discartedGSCount += result;
					UnityEngine.Debug.Log(result + " genestealers discarted");
				}
			}
		}

		/// <summary>
		/// Lets living marines use psi powers again.
		/// </summary>
		private void ClearPsiPowers()
		{
			foreach (SHUnit unit in units)
			{
				if (unit.IsDead() || unit.Faction != UnitFaction.Faction1)
				{
					continue;
				}

				unit.PsiPowerUsed = false;
			}
		}

		/// <summary>
		/// Ends short-lived tile effects: normal flames are cleared and force barriers are removed
		/// from every tile.
		/// </summary>
		private void ClearAffectedTiles()
		{
			foreach (SHTileModel tile in Grid.Tiles)
			{
				// Flames of other types stay on the tile.
				if (tile.Flamed && tile.FlameType == FlameType.Normal)
				{
					tile.ClearFlamedState();
				}

				ForceBarrier foundBarrier = tile.GetLevelObject<ForceBarrier>();
				if (foundBarrier != null)
				{
					tile.RemoveLevelObject(foundBarrier);
				}
			}
		}
	}
}
