using Game.Model.Actions;

namespace Game.AI
{
    /// <summary>
    /// Places the next blip of the stack into a lurk place; places near the enemy and of high
    /// interest score best.
    /// </summary>
    public class PlaceBlipTask : UnitTask
    {
        private LurkZoneData lurk;

        public PlaceBlipTask(SHPlan plan, LurkZoneData lurk) : base(plan, null, null)
        {
            this.lurk = lurk;
        }

        public override double GeneralScore { get { return 1.0f; } }

        public override bool Process()
        {
            scoreModifier = lurk.PlaceFactor + lurk.Interest;
            actions.Add(new PlaceUnitAction(null, lurk.LurkPlace.EntryPoint, false));
            return true;
        }
    }
}
