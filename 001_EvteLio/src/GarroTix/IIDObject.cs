namespace GarroTix
{
	/// <summary>
	/// An object registered by its ID in the IDManager.
	/// </summary>
	public interface IIDObject
	{
		string ID { get; set; }
	}
}
