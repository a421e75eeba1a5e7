/// <summary>
/// The clips of one action: the action's name, with the variant number as suffix for variants
/// after the first ("DeathBySB", "DeathBySB1", …), as UnitAnimation plays them.
/// </summary>
public class AnimationDescriptor
{
	private readonly AnimationActions action;

	public AnimationDescriptor(AnimationActions action)
	{
		this.action = action;
	}

	public string GetName(int variant)
	{
		return variant > 0 ? action.ToString() + variant : action.ToString();
	}
}
