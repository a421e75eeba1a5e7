/*
 * Model phase for placing blips from a stack. It records whether this is the start placement and a
 * blip count, and is shown through PlaceUnitActionView.
 */
using System;
using System.Runtime.Serialization;

namespace GarroTix.NetworkedCombatSystem.Model.Phases
{
    [Serializable]
    public class PlaceBlipsFromStackPhase : BasePhase, ISerializable, IModelPhase
    {
        private bool start;
        private int blipsCount;

        protected PlaceBlipsFromStackPhase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public PlaceBlipsFromStackPhase(bool start, int blipsCount)
        {
            this.start = start;
            this.blipsCount = blipsCount;
        }

        public bool Start { get { return start; }}
        /// <summary>
        /// The count can be changed while the phase is active, but Start is fixed at construction.
        /// </summary>
        public int BlipsCount { get { return blipsCount; } set { blipsCount = value; }}

        public override Type DefaultActionViewType
        {
            get { return typeof(PlaceUnitActionView);}
        }
    }
}
