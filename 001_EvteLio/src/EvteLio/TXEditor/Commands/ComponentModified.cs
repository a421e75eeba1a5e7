using System.Collections.Generic;
using EvteLio.Commands;

namespace EvteLio.TXEditor.Commands
{
	/// <summary>
	/// Applies an edited state to a component and its linked components. The state the component
	/// has at construction is kept for Undo.
	/// </summary>
	public class ComponentModified : IUndoableCommand, IRedoableCommand
	{
		private IEditableComponent component;
		private Dictionary<string, object> newState;
		private Dictionary<string, object> oldState;

		public ComponentModified(Dictionary<string, object> newState, IEditableComponent component)
		{
			this.component = component;
			this.newState = newState;
			this.oldState = component.GetComponentState();
			CommandName = "Component modified";
		}

		public string CommandName { get; set; }

		public void Execute()
		{
			component.SetComponentState(newState, true);
		}

		public void Undo()
		{
			component.SetComponentState(oldState, true);
		}

		public void Redo()
		{
			Execute();
		}
	}
}
