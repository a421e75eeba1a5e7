/*
 * Wraps one game unit as an entity tree of boolean state flags plus two weapon subtrees, so
 * mission triggers can read and change the unit through named paths. Each constructor calls Init
 * first to create the children, and the game constructors then call GameInit to bind getter and
 * setter delegates to them. The editor constructor skips GameInit and only records weapon type
 * names. The Unit property finds the live unit either by a stored id or by the class's SHID, and
 * every bound delegate falls back to a fixed value when no unit is found.
 */
using EvteLio.TXEditor.Units;
using System;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using UnityEngine;

namespace EvteLio.MissionControlSystem
{
    public class UnitEntity : Entity
    {

        /// <summary>
        /// -1 means no id is known yet. In that case the Unit property resolves the unit by SHID
        /// and stores the id it finds.
        /// </summary>
        private int unitID = -1;

        public UnitEntity(int unitId, string id)
            : base(id)
        {
            var unit = SHModel.Instance.GetUnit(unitId);
            // Init must run before GameInit, because GameInit attaches delegates to the children
            // that Init creates and looks them up by name.
            Init();
            GameInit(unit.SHID);
            unitID = unitId;
        }

        /// <summary>
        /// This constructor leaves unitID at -1, so the unit is located lazily through its SHID on
        /// first access.
        /// </summary>
        public UnitEntity(UnitSHID shid) : base(shid.ToString())
        {
            Init();
            GameInit(shid);
        }

        /// <summary>
        /// Editor-side construction. There is no GameInit, so the flags carry no delegates, and the
        /// weapon types come from the editor unit's settings.
        /// </summary>
        public UnitEntity(EvteLio.TXEditor.Units.Unit unit) : base(unit.SHID)
        {
            EditorUnit = unit;
            Init();
            Weapon1.GetChild("Type").AddChild(new Entity(EditorUnit.Weapon1.ToString()));
            Weapon2.GetChild("Type").AddChild(new Entity(EditorUnit.Weapon2.ToString()));
        }

        public PlayerUnit PlayerUnit { get; private set; }

        /// <summary>
        /// Just a proxy for finding the unit in the game model
        /// </summary>
        public GarroTix.NetworkedCombatSystem.Model.SHUnit Unit
        {
            get
            {
                // A by-class lookup is only meaningful when the class has a single unit on the
                // map.
                if (unitID < 0)
                {
                    // For Broodlords a warning is logged but the lookup still proceeds, and
                    // whichever unit GetUnitBySHID returns is cached.
                    if (PlayerUnit.SHID == UnitSHID.Broodlord)
                    {
                        Debugger.LW("DANGEROUS: using UnitEntity passing Broodlors SHID. Ambiguity may occur. If you have more than 1 broodlord in the mission - consider using something else.");
                    }
                    else if (PlayerUnit.SHID == UnitSHID.Blip ||
                        PlayerUnit.SHID == UnitSHID.Genestealer)
                    {
                        // Blips and Genestealers return null without caching anything, so the
                        // error is logged again on every access.
                        Debug.LogError($"FATAL: using UnitEntity passing Blip or Genestealer SHID. Cannot find a unit from this.");
                        return null;
                    }
                    var unit = SHModel.Instance.GetUnitBySHID(PlayerUnit.SHID);
                    if (unit == null)
                        return null;
                    // The id is cached, so later accesses go straight through GetUnit.
                    unitID = unit.Id;
                    return unit;
                }

                return SHModel.Instance.GetUnit(unitID);
            }
        }

        public Unit EditorUnit { get; set; }

        /// <summary>
        /// A nonzero write is ignored and zero kills the unit. The comparison uses Mathf.Epsilon,
        /// so 0.5 counts as true. The written value is returned unchanged.
        /// </summary>
        public float setIsAlive(EntityValue sender, float value)
        {
            if (Math.Abs(value) > Mathf.Epsilon)
            {
                // Cannot make unit living (cheating!)
            }
            else
            {
                this.Unit?.KillUnit();
            }
            return value;
        }

        /// <summary>
        /// Each branch acts only on a state change: a nonzero write revives only an unconscious
        /// unit, and zero hibernates only a conscious one. Repeated writes are therefore no-ops.
        /// </summary>
        public float SetConscious(EntityValue sender, float value)
        {
            if (Math.Abs(value) > Mathf.Epsilon)
            {
                if (Unit != null && Unit.Unconscious)
                    Unit.Revive(false);
            }
            else
            {
                if (Unit != null && Unit.Conscious)
                    Unit.Hibernate();
            }
            return value;
        }

        /// <summary>
        /// This follows the same pattern: nonzero sets dormant only if the unit is awake, and zero
        /// wakes it only if it is dormant.
        /// </summary>
        public float SetDormant(EntityValue sender, float value)
        {
            if (Math.Abs(value) > Mathf.Epsilon)
            {
                if (Unit != null && !Unit.Dormant)
                    Unit.SetDormant();
            }
            else
            {
                if (Unit != null && Unit.Dormant)
                    Unit.SetWake();
            }
            return value;
        }

        /// <summary>
        /// Setup values getters in GameInit
        /// </summary>
        private void GameInit(UnitSHID shid)
        {
            // Without a game model, GameInit returns early and the flags keep no delegates.
            if (SHModel.Instance == null)
                return;

            PlayerUnit = UnitsLoader.Instance.PlayerUnits[shid];

            // A missing unit reads as alive (1), while the other flags read 0 when no unit is
            // found.
            IsAlive.CustomValueGet = delegate (EntityValue sender)
            {
                if (Unit == null)
                    return 1;

                return Unit.IsDead() ? 0 : 1;
            };


            IsAlive.CustomValueSet = setIsAlive;
            IsAlive.IsSerializable = false;

            IsConscious.CustomValueGet = delegate (EntityValue sender)
            {
                if (Unit == null)
                    return 0;

                return Unit.Conscious ? 1 : 0;
            };

            IsConscious.CustomValueSet = SetConscious;

            IsDormant.CustomValueGet = delegate (EntityValue sender)
            {
                if (Unit == null)
                    return 0;

                return Unit.Dormant ? 1 : 0;
            };

            IsDormant.CustomValueSet = SetDormant;


            HasExited.CustomValueGet = delegate (EntityValue sender)
            {
                if (Unit == null)
                    return 0;

                return Unit.ExitedMap ? 1 : 0;
            };
            // Only a nonzero write has an effect, making the unit exit. Writing 0 does nothing.
            HasExited.CustomValueSet = delegate (EntityValue sender, float value)
            {
                if (Math.Abs(value) > Mathf.Epsilon)
                {
                    Unit?.Exit();
                }
                return value;
            };

            // Object-class units stop here, so HasObject and both weapon subtrees stay unbound for
            // them.
            if (PlayerUnit.ClassID == UnitClassID.Object)
                return;

            HasObject.CustomValueGet = delegate (EntityValue sender)
            {
                if (Unit == null)
                    return 0;

                return Unit.HasObject() ? 1 : 0;
            };

            HasObject.IsSerializable = false;

            EntityValue eVal = null;
            
            // Weapon1 is bound to the unit's weapon index 0, and only when the first kit id is
            // non-empty.
            if (PlayerUnit.WeaponKitId1 != null && PlayerUnit.WeaponKitId1 != string.Empty)
            {
                Weapon1.GetChild("Type").AddChild(new Entity(PlayerUnit.WeaponKit1.Id));
                eVal = Weapon1.GetChild("TotalAmmoLeft") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(0).GetTotalAmmoLeft();
                };
                eVal.IsSerializable = false;

                eVal = Weapon1.GetChild("ReloadsLeft") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(0).RemainClips;
                };
                // The written value is truncated by the int cast, so 2.7 stores 2 clips. The
                // setter returns 0.
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    if (Unit == null)
                        return 0;

                    Unit.GetWeapon(0).RemainClips = (int)value;
                    return 0;
                };
                eVal.IsSerializable = false;

                eVal = Weapon1.GetChild("LoadedAmmo") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(0).LoadedAmmo;
                };
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    if (Unit == null)
                        return 0;

                    Unit.GetWeapon(0).LoadedAmmo = (int)value;
                    return 0;
                };
                eVal.IsSerializable = false;
            }
            // Weapon2 mirrors the block above, using weapon index 1 and the second kit.
            if (PlayerUnit.WeaponKitId2 != null && PlayerUnit.WeaponKitId2 != string.Empty)
            {
                Weapon2.GetChild("Type").AddChild(new Entity(PlayerUnit.WeaponKit2.Id));
                eVal = Weapon2.GetChild("TotalAmmoLeft") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(1).GetTotalAmmoLeft();
                };
                eVal.IsSerializable = false;

                eVal = Weapon2.GetChild("ReloadsLeft") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(1).RemainClips;
                };
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    if (Unit == null)
                        return 0;

                    Unit.GetWeapon(1).RemainClips = (int)value;
                    return 0;
                };
                eVal.IsSerializable = false;

                eVal = Weapon2.GetChild("LoadedAmmo") as EntityValue;
                eVal.CustomValueGet = delegate (EntityValue sender)
                {
                    if (Unit == null)
                        return 0;

                    return Unit.GetWeapon(1).LoadedAmmo;
                };
                eVal.CustomValueSet = delegate (EntityValue sender, float value)
                {
                    if (Unit == null)
                        return 0;

                    Unit.GetWeapon(1).LoadedAmmo = (int)value;
                    return 0;
                };
                eVal.IsSerializable = false;
            }
           
        }


        /// <summary>
        /// Creates the flag children and two weapon subtrees, each holding Type, TotalAmmoLeft,
        /// ReloadsLeft and LoadedAmmo. GameInit fetches these by exact name, so the names here must
        /// match its lookups.
        /// </summary>
        private void Init()
        {
            IsAlive = AddChild(new BoolEntity("IsAlive")) as BoolEntity;
            IsAlive.IsSerializable = false;
            IsConscious = AddChild(new BoolEntity("IsConscious", true)) as BoolEntity;
            IsDormant = AddChild(new BoolEntity("IsDormant", true)) as BoolEntity;
            HasExited = AddChild(new BoolEntity("HasExited", false)) as BoolEntity;
            HasObject = AddChild(new BoolEntity("HasObject", false)) as BoolEntity;
            
            Weapon1 = AddChild(new Entity("Weapon1")) as Entity;
            Weapon1.AddChild(new Entity("Type"));
            var tValue = new EntityValue("TotalAmmoLeft");
            Weapon1.AddChild(tValue);
            tValue = new EntityValue("ReloadsLeft");
            Weapon1.AddChild(tValue);
            tValue = new EntityValue("LoadedAmmo");
            Weapon1.AddChild(tValue);
      
            Weapon2 = AddChild(new Entity("Weapon2")) as Entity;
            Weapon2.AddChild(new Entity("Type"));
            tValue = new EntityValue("TotalAmmoLeft");
            Weapon2.AddChild(tValue);
            tValue = new EntityValue("ReloadsLeft");
            Weapon2.AddChild(tValue);
            tValue = new EntityValue("LoadedAmmo");
            Weapon2.AddChild(tValue);
        }
        /// <summary>
        /// This returns -1 until an id is passed in or resolved by the Unit property.
        /// SpawnEntity.Deserialize uses it to decide whether to rebuild its child.
        /// </summary>
        public int GetUnitId()
        {
            return unitID;
        }

       
        public BoolEntity IsAlive { get; private set; }

        public Entity Weapon1 { get; private set; }
        public Entity Weapon2 { get; private set; }

        public BoolEntity IsConscious { get; private set; }
        public BoolEntity IsDormant { get; private set; }

        public BoolEntity HasExited { get; private set; }
        public BoolEntity HasObject { get; private set; }
    }
}
