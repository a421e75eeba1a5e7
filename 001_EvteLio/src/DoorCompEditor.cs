/*
 * Editor panel with three checkboxes for a door's Open, Jammed and Destroyed flags, kept mutually
 * exclusive. Init sets them from currentState and enables a box only while the other two are
 * unchecked. Each toggle handler flips its flag, clears the others where needed, adjusts which
 * boxes are enabled and commits under a command name.
 */
using EvteLio.TXEditor.Commands;
using UnityEngine;

public class DoorCompEditor : ComponentEditorBase
{
	public CheckboxButton OpenedCheckBox;
	public CheckboxButton JammedCheckBox;
	public CheckboxButton DestroyedCheckBox;
	public override void Init()
	{
		OpenedCheckBox.Checked = OpenedCheckBox.DefaultChecked = (bool)currentState["Open"];
		JammedCheckBox.Checked = JammedCheckBox.DefaultChecked = (bool)currentState["Jammed"];
		DestroyedCheckBox.Checked = DestroyedCheckBox.DefaultChecked = (bool)currentState["Destroyed"];
		// For example, a checked Jammed box disables both Open and Destroyed.
		OpenedCheckBox.IsEnabled = !JammedCheckBox.Checked && !DestroyedCheckBox.Checked;
		JammedCheckBox.IsEnabled = !OpenedCheckBox.Checked && !DestroyedCheckBox.Checked;
		DestroyedCheckBox.IsEnabled = !OpenedCheckBox.Checked && !JammedCheckBox.Checked;
	}

	public void OnToggleOpened()
	{
		bool state = !(bool)currentState["Open"];

		currentState["Open"] = state;
		// Opening or closing both clear Jammed and Destroyed.
		currentState["Jammed"] = false;
		currentState["Destroyed"] = false;

		if (state)
		{
			JammedCheckBox.IsEnabled = false;
			DestroyedCheckBox.IsEnabled = false;
			CommitChanges("Door opened");
		}
		else
		{
			JammedCheckBox.IsEnabled = true;
			DestroyedCheckBox.IsEnabled = true;
			CommitChanges("Door closed");
		}
	}

	public void OnToggleJammed()
	{
		bool state = !(bool)currentState["Jammed"];
		currentState["Jammed"] = state;

		if (state)
		{
			OpenedCheckBox.IsEnabled = false;
			DestroyedCheckBox.IsEnabled = false;
			currentState["Open"] = false;
			currentState["Destroyed"] = false;
			CommitChanges("Door jammed");
		}
		else
		{
			OpenedCheckBox.IsEnabled = true;
			DestroyedCheckBox.IsEnabled = true;
			// Unjamming clears Destroyed but leaves Open as it is.
			currentState["Destroyed"] = false;
			CommitChanges("Door unjammed");
		}
	}

	public void OnToggleDestroyed()
	{
		bool state = !(bool)currentState["Destroyed"];
		currentState["Destroyed"] = state;

		if (state)
		{
			OpenedCheckBox.IsEnabled = false;
			JammedCheckBox.IsEnabled = false;
			currentState["Open"] = false;
			currentState["Jammed"] = false;
			CommitChanges("Door destroyed");
		}
		else
		{
			// Undestroying leaves Open and Jammed unchanged.
			OpenedCheckBox.IsEnabled = true;
			JammedCheckBox.IsEnabled = true;
			CommitChanges("Door undestroyed");
		}
	}
}
