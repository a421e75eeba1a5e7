using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    /// <summary>
    /// Draws the command points again, when the model offers a retry.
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
            if (!SHModel.Instance.RetryCP)
            {
                Combat.ActionResolver.RegisterResultEvent(new ActionIllegalEvent());
                return;
            }

            SHModel.Instance.RegenerateCP(true);
        }
    }
}
