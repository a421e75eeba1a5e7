namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Entity value fixed at construction; assigning a value has no effect.
	/// </summary>
	public class Constant : EntityValue
	{
		public Constant(string name, float value)
			: base(name, value)
		{
		}

		public override float Value
		{
			get { return _value; }
			set { }
		}
	}
}
