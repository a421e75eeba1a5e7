using System;

namespace GarroTix.NetworkedCombatSystem.Model
{
	/// <summary>
	/// A phase of the mission (deploy, blip placing, game); the view it opens by default.
	/// </summary>
	public interface IModelPhase
	{
		Type DefaultActionViewType { get; }
	}
}
