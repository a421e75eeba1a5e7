/*
 * Defines the result events of a combat turn and the data they carry. AttackEvent records an
 * attacker, a weapon and a target tile, and collects AttackTarget entries through its AddTarget
 * overloads. It answers queries such as how many Faction2 units died; close attacks are judged by
 * the first target alone, and other attacks scan the whole list. Tiles are held as ids and looked
 * up in SHModel.Instance on each read. The deploy and extraction events act when HandleEvent
 * starts a coroutine on EventManager, which does its work, waits, and then signals that processing
 * has finished. BlipRevealedEvent and CommandPointsGeneratedEvent only hold values.
 */
namespace GarroTix.NetworkedCombatSystem
{
	using Game.Model;
	using System;
	using System.Collections.Generic;
    using GarroTix.Core;
    using GarroTix.NetworkedCombatSystem.GameActions;
    using GarroTix.NetworkedCombatSystem.Model;
    using UnityEngine;
	using System.Xml.Serialization;
    using System.Runtime.Serialization;

	/// <summary>
	/// Result of one attack. Targets keep the order in which they were added, and the first one is
	/// the main target used by MainTarget and by every close-attack check below.
	/// </summary>
	[Serializable]
	public class AttackEvent : BaseEvent, IResultEvent, ISerializable
	{
        /// <summary>
        /// Direct hits in the order AddTarget was called; index 0 is the main target.
        /// </summary>
        [CustomSerialized]
        private List<AttackTarget> targets = new List<AttackTarget>();
		
		public enum SpecialAttackType
		{
			Normal, 
			Psychic, 
            ZoneFlamed
		}
		
		
		/// <summary>
		/// Id of the targeted tile, or -1 when the constructor got no tile; TargetTile resolves it
		/// on demand.
		/// </summary>
		private int targetTileId = -1;
		/// <summary>
		/// Units or doors caught by a weapon explosion, always stored as killed and not defended by
		/// AddExplodedTarget; the kill counts below read only targets, so these entries never add
		/// to them.
		/// </summary>
		[CustomSerialized]
		private List<AttackTarget> explodedTargets = new List<AttackTarget>();

        /// <summary>
        /// Rebuilds both target lists from the same keys that GetObjectData writes them under, so
        /// the key strings in the two places must match.
        /// </summary>
        protected AttackEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
            targets = SerializationHelper.DeserializeList<AttackTarget>(info, "targets");
            explodedTargets = SerializationHelper.DeserializeList<AttackTarget>(info, "explodedTargets");
        }

		public AttackEvent(SHUnit attacker, SHWeapon weapon, SHTileModel targetTile, bool overwatchMode = false) 
			: base()
		{
			this.targetTileId = targetTile != null ? targetTile.Id : -1;
			this.Attacker = attacker;
			this.Weapon = weapon;
		    // An attack with no weapon, or with a weapon of Range 1, is a close attack;
		    // SetSpecialHandled can later clear this flag.
		    this.CloseAttack = this.Weapon == null || this.Weapon.Range == 1;
			this.Overwatch = overwatchMode;
            this.Jammed = false;
            this.Exploded = false;
            this.MoveBurn = false;
			this.SpecialType = SpecialAttackType.Normal;
		}
		
		
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            base.GetObjectData(info, context);

            SerializationHelper.SerializeList<AttackTarget>(info, "targets", this.targets);
            SerializationHelper.SerializeList<AttackTarget>(info, "explodedTargets", this.explodedTargets);
		}
		
		
		public SHUnit Attacker
		{
			get;
			private set;
		}
		
		public SHWeapon Weapon
		{
			get;
			private set;
		}
		
		public bool Overwatch
		{
			get;
			private set;
		}
		
		public SpecialAttackType SpecialType
		{
			get;
			private set;
		}
		
		public string HandlerClass
		{
			get;
			private set;
		}

        public bool Jammed
        {
            get;
            private set;
        }

        public bool Exploded
        {
            get;
            private set;
        }

        public bool MoveBurn
        {
            get;
            private set;
        }

	    public bool CloseAttack
	    {
	        get;
            private set;
	    }

        /// <summary>
        /// Looked up on every read, so it reflects the current contents of SHModel.Instance rather
        /// than a stored tile object.
        /// </summary>
        public SHTileModel TargetTile
        {
            get
            {
                return SHModel.Instance.GetTile(this.targetTileId);
            }
        }

        public bool HasTargets()
        {
            return this.targets.Count > 0;
        }

        /// <summary>
        /// Counts the Faction2 units this attack killed, with a blip counting as its BlipCapacity.
        /// In a close attack only MainTarget matters: if it was killed it counts, and if it
        /// defended, the attacker counts when it is Faction2. Example of a ranged attack whose
        /// killed targets are a Faction2 blip of capacity 3, a Faction2 non-blip and a Faction1
        /// unit: 3 + 1 = 4.
        /// </summary>
        public int GetKilledGenestealersCount()
        {
            var result = 0;
            if (this.CloseAttack)
            {
                if (this.Attacker == null)
                    return 0;
                if (this.Weapon == null)
                    return 0;
                // A missing main target, a door or an object unit yields no count.
                if (this.MainTarget == null || this.MainTarget.IsUnit() == false)
                    return 0;

                if (this.MainTarget.Killed)
                {
                    if (this.MainTarget.Unit.Faction == UnitFaction.Faction2)
                    {
                        return this.MainTarget.Unit.ClassID == UnitClassID.Blip ? this.MainTarget.Unit.BlipCapacity : 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (this.MainTarget.Defended)
                {
                    if (this.Attacker.Faction == UnitFaction.Faction2)
                    {
                        return this.Attacker.ClassID == UnitClassID.Blip ? this.Attacker.BlipCapacity : 1;
                    }
                    return 0;
                }
                else
                {
                    return 0;
                }
            }

            // Non-close path: each killed Faction2 unit among the targets adds to the total, and
            // targets that are not killed add nothing.
            foreach (var target in this.targets)
            {
                if (target.IsUnit() == false)
                    continue;
                if (target.Unit.Faction != UnitFaction.Faction2)
                    continue;
                if (target.Killed == false)
                    continue;

                if (target.Unit.ClassID == UnitClassID.Blip)
                {
                    result += target.Unit.BlipCapacity;
                }
                else
                {
                    result++;
                }
            }
            return result;
        }

	    /// <summary>
	    /// Reports whether a close exchange involving the given weapon id ended in a kill, with
	    /// killedCount set to the number of units it stands for. If the attacker used that weapon,
	    /// it wins when the main target unit was killed, and a blip counts as its BlipCapacity.
	    /// Otherwise, when the main target defended and its close weapon has that id, the defender
	    /// wins with killedCount 1. killedCount is 0 on every false return.
	    /// </summary>
	    public bool CheckCloseUnitAttackWinBy(string weaponId, out int killedCount)
        {
            killedCount = 0;
            if (this.Attacker == null)
                return false;
	        if (this.Weapon == null)
	            return false;
	        if (this.Weapon.Id == weaponId)
	        {
	            if (this.MainTarget == null)
	                return false;
	            if (this.MainTarget.IsUnit() == false)
	                return false;
	            if (this.MainTarget.Killed == false)
	                return false;
	            if (this.MainTarget.Unit.ClassID == UnitClassID.Blip)
	            {
	                killedCount = this.MainTarget.Unit.BlipCapacity;
                }
                else
                {
                    killedCount = 1;
                }
	            return true;
	        }

	        if (this.MainTarget != null && this.MainTarget.IsUnit() && this.MainTarget.Defended)
	        {
	            if (this.MainTarget.Unit.GetCloseWeapon().Id == weaponId)
	            {
                    killedCount = 1;
	                return true;
	            }
	        }
	        return false;
	    }

        /// <summary>
        /// Tells whether a unit of the given class died, with the same split as
        /// GetKilledGenestealersCount. A non-close attack checks for any killed target of that
        /// class; a close attack checks the killed main target or, when it defended, the attacker.
        /// </summary>
        public bool CheckUnitKilled(UnitClassID classId)
        {
            if (this.CloseAttack == false)
            {
                foreach (var target in this.targets)
                {
                    if (target.IsUnit() == false)
                        continue;
                    if (target.Unit.ClassID != classId)
                        continue;
                    if (target.Killed == false)
                        continue;
                    return true;
                }
                return false;
            }
            else
            {
                if (this.Attacker == null)
                    return false;
                if (this.Weapon == null)
                    return false;
                if (this.MainTarget == null || this.MainTarget.IsUnit() == false)
                    return false;

                if (this.MainTarget.Killed)
                {
                    return this.MainTarget.Unit.ClassID == classId;
                }
                else if (this.MainTarget.Defended)
                {
                    return this.Attacker.ClassID == classId;
                }
                else
                {
                    return false;
                }
            }
        }
		
		/// <summary>
		/// Attacker and MainTarget must both be set, since both are read without checks. A Faction1
		/// attacker survives when the target did not defend; for any other attacker the result is
		/// whether the main target was not killed.
		/// </summary>
		public bool CheckTerminatorSurvivesCloseCombat()
		{
            if (this.Attacker.Faction == UnitFaction.Faction1)
                return !this.MainTarget.Defended;
			return !this.MainTarget.Killed;
		}
		
		/// <summary>
		/// Picks the Faction1 side of a close attack: the attacker first, then the main target
		/// unit, or null when neither is Faction1.
		/// </summary>
		public SHUnit GetCloseAttackTerminator()
		{
			if (this.Attacker.Faction == UnitFaction.Faction1)
			    return this.Attacker;
			if (this.MainTarget.IsUnit() && this.MainTarget.Unit.Faction == UnitFaction.Faction1)
			    return this.MainTarget.Unit;
			return null;
		}

        public List<AttackTarget> ExplodedTargets
        {
            get { return this.explodedTargets; }
        }
		
		/// <summary>
		/// The first added target, or null when none were added.
		/// </summary>
		public AttackTarget MainTarget
		{
			get 
			{
				if (this.targets.Count == 0)
				{
					return null;
				}
				return this.targets[0];
			}
		}
		
		/// <summary>
		/// Returns the stored list itself, so changes a caller makes to it also change this event's
		/// targets.
		/// </summary>
		public List<AttackTarget> Targets
		{
			get 
			{
				return this.targets;
			}
		}

        /// <summary>
        /// Killed and Defended are made exclusive. Passing killed true and defended true stores
        /// both as false; passing only one of them as true keeps that one.
        /// </summary>
        private AttackTarget AddTarget(SHUnit unit, SHDoor door, bool killed, bool defended)
        {
            var newTarget = new AttackTarget();
            newTarget.Unit = unit;
            newTarget.Door = door;
            newTarget.Killed = killed && !defended;
            newTarget.Defended = !killed && defended;
            this.targets.Add(newTarget);
            return newTarget;
        }

        public void AddExplodedTarget(SHUnit unit, SHDoor door)
        {
            var newTarget = new AttackTarget();
            newTarget.Unit = unit;
            newTarget.Door = door;
            newTarget.Killed = true;
            newTarget.Defended = false;
            this.explodedTargets.Add(newTarget);
        }
		
		/// <summary>
		/// The public overloads set either the door or the unit to null, so each target they add is
		/// a unit or a door, never both.
		/// </summary>
		public AttackTarget AddTarget(SHUnit unit, bool killed = false)
		{
			return AddTarget(unit, null, killed, false);
		}
		
		public void AddTarget(SHDoor door, bool killed)
		{
			AddTarget(null, door, killed, false);
		}

        public AttackTarget AddDefendedTarget(SHUnit unit)
		{
		    return AddTarget(unit, null, false, true);
		}
		
		public void SetJam()
        {
            this.Jammed = true;
        }

		/// <summary>
		/// Clearing CloseAttack makes the kill checks above scan the whole targets list instead of
		/// judging by MainTarget.
		/// </summary>
		public void SetSpecialHandled(SpecialAttackType type, string handlerClass)
		{
			this.SpecialType = type;
			this.HandlerClass = handlerClass;
		    this.CloseAttack = false;
		}

        public void SetMalfunction()
        {
            this.Exploded = true;
        }

        public void SetMoveBurn()
        {
            this.MoveBurn = true;
        }

        /// <summary>
        /// Returns the first entry whose Unit is the given unit by reference; object units and
        /// doors are skipped, and null means no match.
        /// </summary>
        public AttackTarget GetTarget(SHUnit unit)
		{
			foreach(var target in this.targets)
			{
				if (target.IsUnit() && target.Unit == unit)
					return target;
			}

			return null;
		}
	}
	
	/// <summary>
	/// One hit within an attack, a unit or a door together with its outcome; SerializationHelper
	/// handles the serialization in both directions.
	/// </summary>
	[Serializable]
	public class AttackTarget : ISerializable
	{
        public AttackTarget()
        {
            this.TurnType = TurnType.None;
        }

        protected AttackTarget(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Deserialize(this, info, context);
        }

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializationHelper.Serialize(this, info, context);
        }

        public SHUnit Unit
        {
            get;
            set;
        }

        public SHDoor Door
        {
            get;
            set;
        }

        public bool Killed
        {
            get;
            set;
        }

        public bool Defended
        {
            get;
            set;
        }

        public TurnType TurnType
        {
            get;
            set;
        }

        public UnitDirections StartDirection
        {
            get;
            set;
        }

        /// <summary>
        /// Object units are reported by IsObjectUnit instead, so IsUnit and IsObjectUnit are never
        /// both true.
        /// </summary>
        public bool IsUnit()
        {
            return this.Unit != null && this.Unit.ObjectUnit == false;
        }

        public bool IsObjectUnit()
        {
            return this.Unit != null && this.Unit.ObjectUnit;
        }

        public bool IsDoor()
        {
            return this.Door != null;
        }

        /// <summary>
        /// A door takes precedence over a unit. A unit counts as on a ladder only when it is not
        /// free and has a SafeTile, and then that tile's ladder state is returned.
        /// </summary>
        public bool IsOnLadder()
        {
            if (this.IsDoor())
                return this.Door.Tile.IsLadder();
	        if (this.IsUnit() || this.IsObjectUnit())
	        {
	            if (this.Unit.IsFree())
	                return false;
	            if (this.Unit.SafeTile == null)
	                return false;
	            return this.Unit.SafeTile.IsLadder();
            }
	        return false;
        }
    }
	
	/// <summary>
	/// Records a blip reveal on a tile, with Broodlord false unless the three-argument constructor
	/// passes true.
	/// </summary>
	[Serializable]
	public class BlipRevealedEvent : BaseEvent, IResultEvent, ISerializable
	{
        private int revealTileId = -1;

		protected BlipRevealedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		public BlipRevealedEvent(SHUnit unit, SHTileModel tile) : this(unit, tile, false)
		{
		}
		
		public BlipRevealedEvent(SHUnit unit, SHTileModel tile, bool broodlord)
		{
		    this.Unit = unit;
            // tile must not be null, since its Id is read directly; only the id is kept, and
            // RevealTile looks the tile up again.
            this.revealTileId = tile.Id;
            this.Broodlord = broodlord;
		}
		

		public bool Broodlord
		{
			get;
			private set;
		}
		
		
		public SHUnit Unit
		{
			get;
			private set;
		}

        public SHTileModel RevealTile
		{
		    get
		    {
                return SHModel.Instance.GetTile(this.revealTileId);
		    }
		}
	}
	
    [Serializable]
	public class CommandPointsGeneratedEvent : BaseEvent, IResultEvent, ISerializable
	{
		protected CommandPointsGeneratedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		public CommandPointsGeneratedEvent(int cp) : base()
		{
			this.CP = cp;
		}
		
		
		public int CP
		{
			get;
			private set;
		}
	}
	
	[Serializable]
	public class DeployPositionPlacedEvent : BaseEvent, IResultEvent, ISerializable
	{
        private int tileId = -1;

		protected DeployPositionPlacedEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		/// <summary>
		/// tile must not be null; as in the other events, only its id is stored.
		/// </summary>
		public DeployPositionPlacedEvent(SHTileModel tile, bool allDeployed, bool undeploy) : base()
		{
		    this.tileId = tile.Id;
			this.Undeploy = undeploy;
			this.AllDeployed = allDeployed;
		}
		
		public bool AllDeployed
		{
			get;
			private set;
		}
		
		public bool Undeploy
		{
			get;
			private set;
		}

        public SHTileModel Tile
		{
		    get
		    {
                return SHModel.Instance.GetTile(this.tileId);
		    }
		}

        /*
         * @WARNING This may be called while processing events in EventManager.
         * Be careful of recursive game event processing !
         */
        private System.Collections.IEnumerator Process()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("DeployPositionPlacedEvent::Process()");
            // Refreshes the tile's state and skips the next view update before yielding, so the
            // model change is complete before the event reports that it has finished.
            GameManager.Instance.UpdateTileState(this.Tile);
            GameManager.Instance.SkipUpdateView();

            // Waits one frame, so EventFinished runs only on a later resume and not inside the
            // HandleEvent call that started the coroutine.
            yield return 1;

            EventManager.Instance.EventFinished(this);
        }

        /// <summary>
        /// Returns true as soon as the coroutine starts; completion comes later through
        /// EventManager.EventFinished.
        /// </summary>
        public override bool HandleEvent(IAction action)
        {
            EventManager.Instance.StartCoroutine(this.Process());
            return true;
        }
	}
	
	
	[Serializable]
	public class ExtractionSuccessEvent :  BaseEvent, IResultEvent, ISerializable 
	{
		protected ExtractionSuccessEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		public ExtractionSuccessEvent(SHUnit unit) : base()
		{
			Unit = unit;
		}


        /// <summary>
        /// Shows the success notification with the unit's localized name, holds for one second,
        /// then posts EventProcessingFinished on the default combat view queue.
        /// </summary>
        private System.Collections.IEnumerator HandleCoroutine()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("ExtractionSuccessEvent::HandleCoroutine()");
            EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.ShowNotification(
                Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION"),
                string.Format(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION_SUCCESS"), Unit.LocalizedName), true);

            yield return new WaitForSeconds(1.0f);

            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, this);
        }
		
		public SHUnit Unit
		{
			get;
			private set;
		}

        /// <summary>
        /// Unlike DeployPositionPlacedEvent, completion is signalled through MessageBroker instead
        /// of EventManager.EventFinished.
        /// </summary>
        public override bool HandleEvent(IAction action)
        {
            EventManager.Instance.StartCoroutine(this.HandleCoroutine());
            return true;
        }
    }

	[Serializable]
	public class ExtractionSwitchEvent :  BaseEvent, IResultEvent, ISerializable 
	{
		protected ExtractionSwitchEvent(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		
		public ExtractionSwitchEvent(SHUnit unit, bool started) : base()
		{
			this.Unit = unit;
			this.Started = started;
		}


        /// <summary>
        /// Same flow as ExtractionSuccessEvent, choosing the STARTED or FAILED text by the Started
        /// flag.
        /// </summary>
        private System.Collections.IEnumerator HandleCoroutine()
        {
            int cid = CoroutineAnalyzer.RegisterCoroutineStart("ExtractionSwitchEvent::HandleCoroutine()");
            if (this.Started)
            {
                EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.ShowNotification(
                    Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION"),
                    string.Format(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION_STARTED"), this.Unit.LocalizedName), true);
            }
            else
            {
                EvteLio.SpaceHulk.GUI.IngameGUIManager.Instance.ShowNotification(
                    Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION"),
                    string.Format(Localizer.GetText("GAME_TEXT_GAMENOTIFICATION_EXTRACTION_FAILED"), this.Unit.LocalizedName), true);
            }

            yield return new WaitForSeconds(1.0f);

            MessageBroker.Instance.SendMessage(CombatViewQueues.Default, this, CombatViewMessages.EventProcessingFinished, this);
        }
		
		public SHUnit Unit
		{
			get;
			private set;
		}
		
		public bool Started
		{
			get;
			private set;
		}

        public override bool HandleEvent(IAction action)
        {
            EventManager.Instance.StartCoroutine(this.HandleCoroutine());
            return true;
        }
    }
}
