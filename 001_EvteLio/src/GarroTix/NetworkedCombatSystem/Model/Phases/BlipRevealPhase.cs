/*
 * Model phase for revealing a blip: it keeps the blip unit, the tile's id and a broodlord flag. It
 * works out the tile and the placement capacity each time they are read.
 */
using GarroTix.NetworkedCombatSystem;
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
    [Serializable]
    public class BlipRevealPhase : BasePhase, ISerializable, IModelPhase
    {
        protected int tileId = -1;

        protected BlipRevealPhase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public BlipRevealPhase(SHUnit blip, SHTileModel blipTile, bool broodlord)
        {
            Blip = blip;
            // Only the tile's id is stored, so blipTile must be non-null here.
            tileId = blipTile.Id;
            Broodlord = broodlord;
        }

        public SHUnit Blip { get; private set; }
        public bool Broodlord { get; private set; }
        /// <summary>
        /// The tile is looked up in the model singleton on every read.
        /// </summary>
        public SHTileModel BlipTile { get { return SHModel.Instance.GetTile(tileId); }  }

        public override Type DefaultActionViewType
        {
            get { return typeof(PlaceUnitActionView); }
        }

        public int Capacity
        {
            get
            {
                // Broodlord caps capacity at 1, e.g. a BlipCapacity of 3 still yields 1.
                if (Broodlord) return 1;
                return Blip.BlipCapacity;
            }
        }

    }
}
