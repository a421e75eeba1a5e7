/*
 * Runs a text command through the Expression parser as an action owned by the current turn's
 * player. Parsing and execution errors are caught and logged with message and stack trace. An OK
 * event is registered either way, so a bad command still yields a result.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using GarroTix.NetworkedCombatSystem.GameActions;

using EvteLio.MissionControlSystem;

namespace Game.Model.Actions
{
    /// <summary>
    /// Executes different cheats / meta stuff
    /// </summary>
    [Serializable()]
    public class ExecuteExpressionAction : BaseAction, IAction
    {
        public ExecuteExpressionAction(string text)
            : base(SHTurnController.Instance.GetCurrentPlayer().Id)
        {
            this.ExpressionText = text;
        }

        protected ExecuteExpressionAction(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Only the raw text is kept; it is parsed anew on every Execute.
        /// </summary>
        public string ExpressionText { get; private set; }

        public override void Execute()
        {
            try
            {
                Debugger.L("Executing: " + this.ExpressionText + "\n");
                // The expression is parsed and run inside the try, so an unknown or malformed
                // command is logged instead of thrown.
                Debugger.L("Executed with result: " + Expression.Parse(this.ExpressionText).Execute());
            }
            catch (Exception ex)
            {
                Debugger.LogError("Execute: " + this.ExpressionText + "\nExecution error! No such command or expression.\n\n" + ex.Message + "\n\n" + ex.StackTrace);
            }

            // Registered after the try block, so it follows both success and a caught error.
            Combat.ActionResolver.RegisterResultEvent(new ActionOKEvent());
        }
    }
}
