using GarroTix.NetworkedCombatSystem;
using GarroTix.NetworkedCombatSystem.Model;
using Game.Model.Actions;

/// <summary>
/// Hands a move to the moving unit's handler: the marines' step animations, the aliens' path
/// movement, or the carried object's glide. The handler reports the end.
/// </summary>
public class MoveOKEventView : EventView
{
	public override void HandleEvent(IAction action, IResultEvent e)
	{
		MoveOKEvent evt = e as MoveOKEvent;
		SHMoveAction moveAction = action as SHMoveAction;
		UnitManager um = UnitManager.GetInstance(evt.Unit);

		if (evt.Unit.ClassID == UnitClassID.Object)
		{
			um.GetComponent<CATMoveHandler>().CatMovement(evt);
		}
		else if (evt.Unit.Faction == UnitFaction.Faction1)
		{
			um.SoldierMove.TerminatorMovement(moveAction, evt, false);
		}
		else
		{
			um.GSMove.GSMovement(moveAction, evt, false);
		}
	}
}
