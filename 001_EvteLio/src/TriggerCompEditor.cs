/*
 * Editor panel for a trigger marker's state dictionary. Init fills the trigger-type list, the
 * condition and effect labels and the enabled checkbox from currentState. Each handler writes one
 * key back and calls CommitChanges with a short description. The keys are the ones
 * TriggerMarker.GetComponentState produces.
 */
using System;
using EvteLio.Helpers;
using EvteLio.MissionControlSystem;
using EvteLio.TXEditor;
using UnityEngine;

public class TriggerCompEditor : ComponentEditorBase
{
	public PopUpListButton TriggerSelector;

	private CheckboxButton isEnabledCheckbox;

	public override void Init()
	{
		string[] names = Enum.GetNames(typeof(TriggerType));

		ListItemData[] items = new ListItemData[names.Length];
		// Item i stands for enum value i, both here and when OnTriggerChangeHandler casts
		// item.Index back, so the list matches TriggerType only while its values run 0, 1, 2 in
		// order. A state holding value 2 makes item 2 both the default and the current selection.
		for (int i = 0; i < items.Length; i++)
		{
			var data = new ListItemData();
			data.Id = i.ToString();
			data.Label = names[i];
			items[i] = data;

			// select the current element
			if ((TriggerType)currentState["OnTrigger"] == (TriggerType)i)
			{
				this.TriggerSelector.DefaultSelectedIndex = i;
				this.TriggerSelector.SelectedIndex = i;
			}
		}
		TriggerSelector.Items = items;
		Transform label = TransformHelper.FindChildRecursively(this.transform, "Condition/ConditionExpr");
		label.GetComponent<UILabel>().text = currentState["Condition"] as string;

		label = TransformHelper.FindChildRecursively(this.transform, "Effect/EffectExpr");
		label.GetComponent<UILabel>().text = currentState["Effect"] as string;

		this.isEnabledCheckbox = TransformHelper.FindChildRecursively(this.transform, "Content/Enabled").GetComponent<CheckboxButton>();
		this.isEnabledCheckbox.Checked = this.isEnabledCheckbox.DefaultChecked = (bool)currentState["IsEnabled"];
	}

	public void OnTriggerChangeHandler(ListItem item)
	{
		this.currentState["OnTrigger"] = (TriggerType)item.Index;
		this.CommitChanges("OnTriger changed");
	}

	public void OnEditConditionClick()
	{
		// The state holds the trigger's ";"-terminated list; the dialog edits its first expression
		// and returns the edited Expression as sender, whose string form is written back.
		var _ed = ExpressionEditorDlg.Open(EditConditionDlgClose, SceneComponent as SceneComponent);
		_ed.FromExpression(Trigger.Parse(this.currentState["Condition"] as string)[0]);
	}

	public void OnEditEffectClick()
	{
		var _ed = ExpressionEditorDlg.Open(EditEffectDlgClose, SceneComponent as SceneComponent);
		_ed.FromExpression(Trigger.Parse(this.currentState["Effect"] as string)[0]);
	}

	public void EditConditionDlgClose(object sender)
	{
		// The expression's ToString result becomes the whole stored Condition string, which
		// TriggerMarker turns back into expressions with Trigger.Parse.
		this.currentState["Condition"] = (sender as Expression).ToString();
		this.CommitChanges("Condition changed");
	}

	public void EditEffectDlgClose(object sender)
	{
		this.currentState["Effect"] = (sender as Expression).ToString();
		this.CommitChanges("Effect changed");
	}

	public void OnToggleEnabled()
	{
		this.currentState["IsEnabled"] = !this.isEnabledCheckbox.Checked;
		this.CommitChanges("Enabled changed");
	}
}
