/// <summary> Input interface used by UI.
/// Implementations generate application messages. </summary>
public interface IInput
{
	/// <summary> Compatibility function. </summary>
	void UpdateInput();

	/// <summary> Called after input update is done. </summary>
	void LateUpdateInput();
}
