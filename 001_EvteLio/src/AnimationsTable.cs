using GarroTix.NetworkedCombatSystem.Model;

/// <summary>
/// Finds the animation a unit plays for an action.
/// </summary>
public class AnimationsTable
{
	private static readonly AnimationsTable instance = new AnimationsTable();

	public static AnimationsTable Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Every unit names its clips after the action, so the unit does not change the descriptor.
	/// </summary>
	public AnimationDescriptor GetDescriptor(AnimationActions action, SHUnit unit)
	{
		return new AnimationDescriptor(action);
	}
}
