/*
 * Wraps one unit as a scripted entity whose children mirror and drive the unit's state in the
 * networked model: IsAlive, IsConscious, IsDormant, HasExited, HasObject and two weapon subtrees.
 * Init builds the child tree. The game constructor then runs GameInit, which binds custom getters
 * and setters that resolve the live unit through the Unit property by its unique id. The editor
 * constructor runs Init only and fills the weapon types from an editor unit, so its children carry
 * no bindings. IsAlive, HasObject and the weapon values are marked not to serialize.
 */
using System;

using UnityEngine;

using EvteLio.TXEditor.Units;

using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem;
using GarroTix.Core;

namespace EvteLio.MissionControlSystem
{
    /// <summary>
    /// Represents a unit that can be scripted.
    /// </summary>
    public class GameUnitEntity : Entity
    {
        public PlayerUnit PlayerUnit { get; private set; }
        public SHUnit Unit
        {
            get
            {
                // The model id is resolved lazily from the unique id. On failure it logs, returns
                // null and leaves unitID at -1, so the next access tries again. Once resolved,
                // later accesses go straight to GetUnit.
                if (unitID < 0)
                {
                    // the unit may not be registered to this unit entity yet
                    // reregister if it's missing.
                    SHUnit u = SHModel.Instance.GetUnitByUniqueId(uniqueId);
                    if (u == null)
                    {
                        Debug.LogError("FATAL: Cannot find unit by unique id " + uniqueId);
                        return null;
                    }
                    unitID = u.Id;
                    return u;
                }
                return SHModel.Instance.GetUnit(unitID);
            }
        }
        public Unit EditorUnit { get; set; }

        private int unitID = -1;
        private string uniqueId = string.Empty;
        #region Methods
        /// <summary>
        /// A value within epsilon of zero kills the unit; a nonzero value does nothing, so this
        /// cannot revive. A missing unit makes it a no-op, and the value is returned as passed.
        /// </summary>
        public float setIsAlive(EntityValue sender, float value)
        {
            if (Unit == null) return value;
            if (Mathf.Abs(value) <= Mathf.Epsilon)
            {
                Unit.KillUnit();
            }

            return value;
        }
        /// <summary>
        /// Zero hibernates a conscious unit and nonzero revives an unconscious one with false. The
        /// state checks mean a repeated write of the same value does nothing.
        /// </summary>
        public float SetConscious(EntityValue sender, float value)
        {
            if (Unit == null) return value;
            if (Mathf.Abs(value) <= Mathf.Epsilon)
            {
                if (Unit.Conscious)
                    Unit.Hibernate();
            }
            else
            {
                if (Unit.Unconscious)
                    Unit.Revive(false);
            }

            return value;
        }

        /// <summary>
        /// Zero wakes a dormant unit and nonzero puts an awake one to sleep; each call acts only
        /// when the state would change.
        /// </summary>
        public float SetDormant(EntityValue sender, float value)
        {
            if (Unit == null) return value;
            if (Mathf.Abs(value) <= Mathf.Epsilon)
            {
                if( Unit.Dormant )
                    Unit.SetWake();
            }
            else
            {
                if( !Unit.Dormant )
                    Unit.SetDormant();
            }

            return value;
        }

        private void GameInit(UnitSHID shid)
        {
            // Without a model instance nothing is bound and PlayerUnit stays unset, leaving the
            // children from Init as plain values.
            if (SHModel.Instance == null) return;

            // The cast expects the loader's entry for this shid to be a PlayerUnit; another type
            // throws InvalidCastException.
            this.PlayerUnit = (PlayerUnit)UnitsLoader.Instance.PlayerUnits[shid];

            IsAlive.CustomValueGet = delegate(EntityValue sender)
            {
                // A missing unit reads as alive (1), whereas the other getters below report 0 when
                // the unit is missing.
                if (Unit == null) return 1;

                return Unit.IsDead() ? 0 : 1;
            };

            IsAlive.CustomValueSet = setIsAlive;

            // never serialize state of alive.
            IsAlive.IsSerializable = false;

            IsConscious.CustomValueGet = delegate(EntityValue sender)
            {
                if (Unit == null) return 0;
                return Unit.Conscious ? 1 : 0;
            };

            IsConscious.CustomValueSet = SetConscious;

            IsDormant.CustomValueGet = delegate(EntityValue sender)
            {
                if (Unit == null) return 0;
                return Unit.Dormant ? 1 : 0;
            };

            IsDormant.CustomValueSet = SetDormant;

            HasExited.CustomValueGet = delegate(EntityValue sender)
            {
                if (Unit == null) return 0;
                return Unit.ExitedMap ? 1 : 0;
            };

            HasExited.CustomValueSet = delegate(EntityValue sender, float value)
            {
                if (Unit == null) return value;
                // Writing zero does nothing; only a nonzero value makes the unit exit.
                if (Mathf.Abs(value) <= Mathf.Epsilon)
                {
                }
                else
                {
                    Unit.Exit();
                }

                return value;
            };

            // Units of the Object class stop here, so their HasObject and weapon children keep no
            // bindings.
            if (PlayerUnit.ClassID == UnitClassID.Object) return;

            HasObject.CustomValueGet = delegate(EntityValue sender)
            {
                if (Unit == null) return 0;
                return Unit.HasObject() ? 1 : 0;
            };

            // don't serialize object state
            HasObject.IsSerializable = false;

            EntityValue entity = null;

            // Weapon children are bound only when the kit id is neither null nor empty; the kit's
            // Id is added as a child entity under Type.
            if (this.PlayerUnit.WeaponKitId1 != null && this.PlayerUnit.WeaponKitId1 != string.Empty)
            {
                Weapon1.GetChild("Type").AddChild(new Entity(this.PlayerUnit.WeaponKit1.Id));

                entity = (EntityValue)Weapon1.GetChild("TotalAmmoLeft");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(0).GetTotalAmmoLeft();
                };
                entity.IsSerializable = false;

                entity = (EntityValue)Weapon1.GetChild("ReloadsLeft");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(0).RemainClips;
                };
                // Writes truncate toward zero through the int cast, so 2.9 sets 2 clips, and the
                // setter returns 0 rather than the value written.
                entity.CustomValueSet = delegate(EntityValue sender, float value)
                {
                    if (Unit == null) return 0;
                    Unit.GetWeapon(0).RemainClips = (int)value;
                    return 0;
                };
                entity.IsSerializable = false;

                entity = (EntityValue)Weapon1.GetChild("LoadedAmmo");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(0).LoadedAmmo;
                };
                entity.CustomValueSet = delegate(EntityValue sender, float value)
                {
                    if (Unit == null) return 0;
                    Unit.GetWeapon(0).LoadedAmmo = (int)value;
                    return 0;
                };
                entity.IsSerializable = false;
            }

            // Same bindings as Weapon1, but against weapon slot 1 instead of slot 0.
            if (this.PlayerUnit.WeaponKitId2 != null && this.PlayerUnit.WeaponKitId2 != string.Empty)
            {
                Weapon2.GetChild("Type").AddChild(new Entity(this.PlayerUnit.WeaponKit2.Id));

                entity = (EntityValue)Weapon2.GetChild("TotalAmmoLeft");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(1).GetTotalAmmoLeft();
                };
                entity.IsSerializable = false;

                entity = (EntityValue)Weapon2.GetChild("ReloadsLeft");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(1).RemainClips;
                };
                entity.CustomValueSet = delegate(EntityValue sender, float value)
                {
                    if (Unit == null) return 0;
                    Unit.GetWeapon(1).RemainClips = (int)value;
                    return 0;
                };
                entity.IsSerializable = false;

                entity = (EntityValue)Weapon2.GetChild("LoadedAmmo");
                entity.CustomValueGet = delegate(EntityValue sender)
                {
                    if (Unit == null) return 0;
                    return Unit.GetWeapon(1).LoadedAmmo;
                };
                entity.CustomValueSet = delegate(EntityValue sender, float value)
                {
                    if (Unit == null) return 0;
                    Unit.GetWeapon(1).LoadedAmmo = (int)value;
                    return 0;
                };
                entity.IsSerializable = false;
            }
        }

        #endregion
        #region Properties
        #region Attributes
        public BoolEntity IsAlive { get; private set; }        
        public Entity Weapon1 { get; private set; }        
        public Entity Weapon2 { get; private set; }
        
        public BoolEntity IsConscious { get; private set; }

        public BoolEntity IsDormant { get; private set; }

        public BoolEntity HasExited { get; private set; }

        public BoolEntity HasObject { get; private set; }
        #endregion
        #endregion

        #region Constructors

        private void Init()
        {
            // Each property keeps the result of AddChild, cast with as, which gives null if that
            // result is not a BoolEntity. Init must run before GameInit, which dereferences every
            // one of these properties.
            IsAlive = AddChild(new BoolEntity("IsAlive")) as BoolEntity;
            IsAlive.IsSerializable = false; // don't serialize isAlive

            IsConscious = AddChild(new BoolEntity("IsConscious", true)) as BoolEntity;

            IsDormant = AddChild(new BoolEntity("IsDormant", true)) as BoolEntity;

            HasExited = AddChild(new BoolEntity("HasExited", false)) as BoolEntity;

            HasObject = AddChild(new BoolEntity("HasObject", false)) as BoolEntity;

            // Each weapon subtree has a Type entity, filled later with a kit or weapon name, and
            // three value children that GameInit looks up by name.
            Weapon1 = (Entity)AddChild(new Entity("Weapon1"));
            Weapon1.AddChild(new Entity("Type"));
            Weapon1.AddChild(new EntityValue("TotalAmmoLeft"));
            Weapon1.AddChild(new EntityValue("ReloadsLeft"));
            Weapon1.AddChild(new EntityValue("LoadedAmmo"));

            Weapon2 = (Entity)AddChild(new Entity("Weapon2"));
            Weapon2.AddChild(new Entity("Type"));
            Weapon2.AddChild(new EntityValue("TotalAmmoLeft"));
            Weapon2.AddChild(new EntityValue("ReloadsLeft"));
            Weapon2.AddChild(new EntityValue("LoadedAmmo"));
        }

        /// <summary>
        /// Passes the unique id as the entity name and also keeps it for the Unit lookup.
        /// </summary>
        public GameUnitEntity(UnitSHID shid, string uniqueId)
            : base(uniqueId)
        {
            this.uniqueId = uniqueId;

            Init();
            GameInit(shid);
        }

        /// <summary>
        /// Editor path: GameInit does not run, so nothing is bound to a live unit, and uniqueId
        /// keeps its empty default. Both weapon types are added unconditionally, from ToString of
        /// the editor unit's weapon values.
        /// </summary>
        public GameUnitEntity(Unit unit) : base(unit.UniqueId)
        {
            EditorUnit = unit;
            Init();
            Weapon1.GetChild("Type").AddChild( new Entity(EditorUnit.Weapon1.ToString() ));
            Weapon2.GetChild("Type").AddChild( new Entity(EditorUnit.Weapon2.ToString() ));

        }
        #endregion
        #region Public Interface
        
        /// <summary>
        /// Returns -1 until the Unit property has resolved the model id.
        /// </summary>
        public int GetUnitId()
        {
            return unitID;
        }
        #endregion
    }
}
