namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Resolves Path on every read and write, so it follows whatever entity sits at that path at
	/// that moment.
	/// </summary>
	public class EntityValueReference : IExpressionValue
	{
		/// <summary>
		/// Value of the entity specified by Path
		/// <see cref="EntityValue"/> 
		/// </summary>
		public float Value
		{
			get
			{
				return GetEntity().Value;
			}
			set
			{
				GetEntity().Value = value;
			}
		}

		/// <summary>
		/// String path to the NumericEntity.
		/// Use <see cref="MissionControlManager.GetEntity"/> to get the NumericEntity at the specified path.
		/// </summary>
		public string Path { get; set; }

		private IEntityValue GetEntity()
		{
			// Yields null if the path is missing or the entity is not an IEntityValue, so Value
			// then throws.
			return MissionControlManager.Instance.GetEntity(Path) as IEntityValue;
		}

		public override string ToString()
		{
			return Path;
		}
	}
}
