/*
 * Extends a GUI button so its tooltip adds the action cost, with the localized AP word, when that
 * cost is positive, and puts any extra hint on a new line below. Setting the tooltip stores only
 * the base text.
 */
using Game.Model;
using EvteLio.SpaceHulk.GUI;
using UnityEngine;

public class ActionButton : EvteLio.SpaceHulk.GUI.Button
{
	public override string ToolTipText
	{
		get
		{
			if (ActionCost > 0)
			{
				if (AdditionalHintText == string.Empty)
				{
					// For example, a cost of 2 gives the base text, then " (2 ", the localized AP
					// word and ")".
					return base.ToolTipText + " (" + ActionCost + " " + Localizer.GetText("GAME_TEXT_ACTIONBUTTON_AP") + ")";
				}
				return string.Concat(base.ToolTipText, " (", ActionCost, " ", Localizer.GetText("GAME_TEXT_ACTIONBUTTON_AP"), ")\n", AdditionalHintText);
			}
			if (AdditionalHintText == string.Empty)
			{
				return base.ToolTipText;
			}
			return base.ToolTipText + "\n" + AdditionalHintText;
		}
		set
		{
			base.ToolTipText = value;
		}
	}

	public int ActionCost;

	public string AdditionalHintText;

	public ActionButton GamePadActionButton;
}
