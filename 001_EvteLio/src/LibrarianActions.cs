/*
 * Gives the unit panel text, icons and actions for the four librarian ability slots. Every method
 * reads SHModel.Instance.Chapter on each call, so the answers follow whichever chapter is current.
 * IsAvailable and PerformAction pass the chosen action view type to ActionManager. The target and
 * area variants of slots 2 and 3 share one view type and differ only by PsychicAttackType. In
 * those two methods, slot 0 does not check the chapter.
 */
using Game.Model;
using UnityEngine;
using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.GameActions;
using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Librarian actions. 
/// </summary>
public class LibrarianActions 
{
	/// <summary>
	/// Maps ability slots 0 to 3 to tooltip, icon, hint, log text and action for the chapter in
	/// SHModel.Instance. Only BloodAngels and SpaceWolves are handled; any other chapter or slot
	/// gives an empty string, false, or no action.
	/// </summary>
	public LibrarianActions () 
	{
	
	}
	
	#region Singleton 
	/// <summary>
	/// Created on first access to Instance. The constructor is public, so other instances can also
	/// exist.
	/// </summary>
	private static LibrarianActions instance = null;
	
	public static LibrarianActions Instance 
	{
		get 
		{
			if(instance == null) 
			{
				instance = new LibrarianActions();
			}
			return instance;
		}
	}
	#endregion

	/// <summary>
	/// The ability slots, as ints because every method here takes the slot number.
	/// </summary>
	public static class LibrarianPsiAction
	{
		/// <summary>
		/// The methods below compare the slot against literal numbers rather than these constants,
		/// so the values must stay 0 to 3.
		/// </summary>
		public const int Prescience = 0;
		public const int ForceBarrier = 1;
		public const int PsiStormTarget = 2;
		public const int PsiStormArea = 3;
	}
	
	public string GetToolTip(int abilityId)
	{
		// Blood Angels and Space Wolves use different localization keys for the same slot. An
		// unknown slot or chapter falls through to the empty string.
		if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
		{
			if(abilityId == 0)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_PRESCIENCE");
			}
			else if(abilityId == 1)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_FORCEBARRIER");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_PSISTORMTARGET");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_PSISTORMAREA");
			}
		}
		else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
		{
			if(abilityId == 0)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_RUNEOFCOMMAND");
			}
			else if(abilityId == 1)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_LIVINGLIGHTNING");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_MURDEROUSHURRICANETARGET");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_MURDEROUSHURRICANEAREA");
			}	
		}
				
		// Every unmatched case ends here, so callers get an empty string rather than null.
		return string.Empty;
	}
	
	public string GetIcon(int abilityId)
	{
		if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
		{
			if(abilityId == 0)
			{
				return "PrescienceIcon";
			}
			else if(abilityId == 1)
			{
				return "ForceBarrierIcon";
			}
			else if(abilityId == 2)
			{
				return "PsychicStormTarget";
			}
			else if(abilityId == 3)
			{
				return "PsychicStormIcon";
			}
		}
		else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
		{
			// Space Wolves reuse the Prescience icon for slot 0 and share one icon between slots 2
			// and 3. Blood Angels have a separate icon for each slot.
			if(abilityId == 0)
			{
				return "PrescienceIcon";
			}
			else if(abilityId == 1)
			{
				return "Chainlightning";
			}
			else if(abilityId == 2)
			{
				return "MurderousHurricane";
			}
			else if(abilityId == 3)
			{
				return "MurderousHurricane";
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Neither chapter has a hint for slot 0, so that slot always returns an empty string.
	/// </summary>
	public string GetHintText(int abilityId)
	{
		if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
		{
			if(abilityId == 1)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_FORCEBARRIER_ADT");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_PSISTORMTARGET_ADT");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_PSISTORMAREA_ADT");
			}
		}
		else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
		{
			if(abilityId == 1)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_LIVINGLIGHTNING_ADT");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_MURDEROUSHURRICANETARGET_ADT");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_HINT_UNITPANEL_LIBRARIAN_MURDEROUSHURRICANEAREA_ADT");
			}	
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Log text is given for all four slots of both chapters.
	/// </summary>
	public string GetLogText(int abilityId)
	{
		if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
		{
			if(abilityId == 0)
			{
				return Localizer.GetText("GAME_TEXT_PRESCIENCE");
			}
			else if(abilityId == 1)
			{
				return Localizer.GetText("GAME_TEXT_FORCEBARRIER");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ONTARGET");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_TEXT_PSYCHICSTORM_ONAREA");
			}
		}
		else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
		{
			if(abilityId == 0)
			{
				return Localizer.GetText("GAME_TEXT_RUNEOFCOMMAND");
			}
			else if(abilityId == 1)
			{
				return Localizer.GetText("GAME_TEXT_LIVINGLIGHTNING");
			}
			else if(abilityId == 2)
			{
				return Localizer.GetText("GAME_TEXT_MURDEROUSHURRICANE_ONTARGET");
			}
			else if(abilityId == 3)
			{
				return Localizer.GetText("GAME_TEXT_MURDEROUSHURRICANE_ONAREA");
			}	
		}
		return string.Empty;
	}
	
	public bool IsAvailable(int abilityId)
	{
		// Slot 0 checks PrescienceActionView for every chapter, including chapters the other
		// methods do not handle.
		if(abilityId == 0)
		{
			return ActionManager.Instance.IsAvailable(typeof(PrescienceActionView));
		}
		else if(abilityId == 1)
		{
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				return ActionManager.Instance.IsAvailable(typeof(ForceBarrierActionView));
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
			{
				return ActionManager.Instance.IsAvailable(typeof(LivingLightningActionView));
			}
		}
		else if(abilityId == 2)
		{
			// Slots 2 and 3 check the same view type, told apart by the Target or Area attack
			// type.
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				return ActionManager.Instance.IsAvailable(typeof(PsychicStormActionView), PsychicAttackType.Target);
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
			{
				return ActionManager.Instance.IsAvailable(typeof(MurderousHurricaneActionView), PsychicAttackType.Target);
			}
		}
		else if(abilityId == 3)
		{
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				return ActionManager.Instance.IsAvailable(typeof(PsychicStormActionView), PsychicAttackType.Area);
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves )
			{
				return ActionManager.Instance.IsAvailable(typeof(MurderousHurricaneActionView), PsychicAttackType.Area);
			}
		}
		
		// Reached for slots outside 0 to 3, and for slots 1 to 3 in any other chapter.
		return false;
	}
	
	/// <summary>
	/// Selects the same action view that IsAvailable checks, without checking availability itself.
	/// Unhandled slots or chapters do nothing.
	/// </summary>
	public void PerformAction(int abilityId)
	{
		if(abilityId == 0)
		{
			// As in IsAvailable, slot 0 selects PrescienceActionView whatever the chapter.
			ActionManager.Instance.SafeSelectActionView(typeof(PrescienceActionView));
		}
		else if(abilityId == 1)
		{
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(ForceBarrierActionView));
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(LivingLightningActionView));
			}
		}
		else if(abilityId == 2)
		{
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(PsychicStormActionView), PsychicAttackType.Target);
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(MurderousHurricaneActionView), PsychicAttackType.Target);
			}
		}
		else if(abilityId == 3)
		{
			if(SHModel.Instance.Chapter == UnitChapter.BloodAngels)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(PsychicStormActionView), PsychicAttackType.Area);
			}
			else if(SHModel.Instance.Chapter == UnitChapter.SpaceWolves)
			{
				ActionManager.Instance.SafeSelectActionView(typeof(MurderousHurricaneActionView), PsychicAttackType.Area);
			}
		}
	}
}
