/*
 * Exposes a scripted door as an entity with four boolean children: Opened, Jammed, Destroyed and
 * Sealed. The constructor always attaches these children. It hooks up custom getters and setters
 * that route reads and writes to a live door in the networked combat model only when the model
 * singleton exists. Each hook goes through the private Door property, which resolves the door from
 * the entity's Name on first use.
 */
using UnityEngine;

namespace EvteLio.MissionControlSystem
{
    /// <summary>
    /// Represents an in game door object that can be scripted.
    /// </summary>
    public class DoorEntity : Entity
    {
        /// <summary>
        /// Opened state of the door.
        /// </summary>
        public BoolEntity Opened = new BoolEntity("Opened");        
        
        /// <summary>
        /// Jammed state of the door.
        /// </summary>
        public BoolEntity Jammed = new BoolEntity("Jammed");        
        
        /// <summary>
        /// Destroyed state of the door.
        /// </summary>
        public BoolEntity Destroyed = new BoolEntity("Destroyed");
        
        /// <summary>
        /// Sealed state of the door.
        /// </summary>
        public BoolEntity Sealed = new BoolEntity("Sealed");

        #region Methods
        /// <summary>
        /// Cached model id of the door; -1 means not yet resolved, so the first Door access looks
        /// it up by Name.
        /// </summary>
        private int doorId = -1;
        private GarroTix.NetworkedCombatSystem.SHDoor Door
        {
            get
            {
                if (doorId < 0)
                {
                    doorId = GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.GetDoorByClientId(Name).Id;
                }
                // Only the id is cached; the level object is fetched again on every access, and
                // the as cast yields null if that object is not a door.
                GarroTix.NetworkedCombatSystem.LevelObject o = GarroTix.NetworkedCombatSystem.Model.SHModel.Instance.GetLevelObject(doorId);
                return o as GarroTix.NetworkedCombatSystem.SHDoor;
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Creates a new dooor entity object.
        /// </summary>
        public DoorEntity(string id) : base(id)
        {
            AddChild(Opened);
            AddChild(Jammed);
            AddChild(Destroyed);
            AddChild(Sealed);

            // Without a model instance the four children remain plain values with no link to a
            // door.
            if (GarroTix.NetworkedCombatSystem.Model.SHModel.Instance == null) return;

            Destroyed.CustomValueGet = delegate(EntityValue sender)
            {
                return Door.Crashed ? 1 : 0;
            };

            Jammed.CustomValueGet = delegate(EntityValue sender)
            {
                return Door.Jammed ? 1 : 0;
            };

            Opened.CustomValueGet = delegate(EntityValue sender)
            {
                return Door.Opened ? 1 : 0;
            };

            Sealed.CustomValueGet = delegate(EntityValue sender)
            {
                return Door.Sealed ? 1 : 0;
            };

            // Only exactly 1.0f sets the flag; any other value, such as 0.5 or 2, clears it, and
            // the value passed in is returned unchanged. Destroyed gets a getter only, with no
            // setter attached here.
            Jammed.CustomValueSet = delegate(EntityValue sender, float value)
            {
                if (value == 1.0f) Door.Jammed = true;
                else Door.Jammed = false;
                return value;
            };

            Opened.CustomValueSet = delegate(EntityValue sender, float value)
            {
                if (value == 1.0f) Door.Opened = true;
                else Door.Opened = false;
                return value;
            };

            Sealed.CustomValueSet = delegate(EntityValue sender, float value)
            {
                if (value == 1.0f) Door.Sealed = true;
                else Door.Sealed = false;
                return value;
            };
        }
        #endregion
    }
}
