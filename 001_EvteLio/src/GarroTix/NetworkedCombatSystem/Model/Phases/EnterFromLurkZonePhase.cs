/*
 * Model phase that holds the one unit entering from the lurk zone. Like the other placement
 * phases, it names PlaceUnitActionView as its default action view.
 */
using GarroTix.NetworkedCombatSystem;
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
    [Serializable]
    public class EnterFromLurkZonePhase : BasePhase, ISerializable, IModelPhase
    {
        protected EnterFromLurkZonePhase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public EnterFromLurkZonePhase(SHUnit unit)
        {
            Unit = unit;
        }

        public SHUnit Unit { get; private set; }

        public override Type DefaultActionViewType
        {
            get { return typeof(PlaceUnitActionView);}
        }
    }
}
