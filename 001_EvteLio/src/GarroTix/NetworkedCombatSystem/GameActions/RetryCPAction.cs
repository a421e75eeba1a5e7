using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Draws the command points again. The panels offer it only while SHModel.RetryCP is set; the
    /// model's BeforeAction has cleared that flag by the time this runs.
    /// </summary>
    [Serializable]
    public class RetryCPAction : BaseAction
    {
        protected RetryCPAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public RetryCPAction()
            : base(Combat.TurnController.GetCurrentPlayer().Id)
        {
        }

        public override void Execute()
        {
            SHModel.Instance.RegenerateCP(true);
        }
    }
}
