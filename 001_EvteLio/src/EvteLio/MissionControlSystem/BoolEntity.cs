namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Entity value holding a flag: 1 for true, 0 for false.
	/// </summary>
	public class BoolEntity : EntityValue
	{
		public BoolEntity(string name)
			: base(name)
		{
		}

		public BoolEntity(string name, bool value)
			: base(name, value ? 1.0f : 0.0f)
		{
		}
	}
}
