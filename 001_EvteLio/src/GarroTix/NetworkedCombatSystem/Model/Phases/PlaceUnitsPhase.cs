/*
 * Model phase for placing a squad's units, shown through PlaceUnitActionView. The squad can be
 * replaced after the phase is created.
 */
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
    [Serializable]
    public class PlaceUnitsPhase : BasePhase, ISerializable, IModelPhase
    {
        private Squad squad;

        protected PlaceUnitsPhase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public PlaceUnitsPhase(Squad squad)
        {
            this.squad = squad;
        }

        /// <summary>
        /// The constructor does not set this, so it stays false until a caller sets it.
        /// </summary>
        public bool ThisSquadOnly { get; set; }
        
        public Squad Squad
        {
            get { return squad; }
            set { squad = value; }
        }

        public override Type DefaultActionViewType
        {
            get { return typeof(PlaceUnitActionView); }
        }
    }
}
