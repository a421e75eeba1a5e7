/*
 * Action that changes nothing and only reports success, registering an ActionOKEvent with the
 * resolver when executed.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem.GameActions
{
    [Serializable]
    public class EmptyAction : BaseAction
    {
        #region Constructors and Destructors

        protected EmptyAction(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The sender is whoever TurnController reports as current when the action is built, not
        /// when it runs.
        /// </summary>
        public EmptyAction() : base(Combat.TurnController.GetCurrentPlayer().Id)
        {
        }

        #endregion

        #region IAction Members

        public override void Execute()
        {
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
        #endregion
    }
}
