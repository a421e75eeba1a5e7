using System.Collections.Generic;
using EvteLio.TXEditor.Events;

namespace EvteLio.MissionControlSystem
{
	/// <summary>
	/// Numeric leaf of the entity tree; it is not saved unless IsSerializable is set to true after
	/// construction.
	/// </summary>
	public class EntityValue : Entity, IEntityValue
	{
		public delegate float CustomValueGetDelegate(EntityValue sender);

		public delegate float CustomValueSetDelegate(EntityValue sender, float value);

		public CustomValueSetDelegate CustomValueSet;

		public CustomValueGetDelegate CustomValueGet;
		private OneParam _onValueChanged = delegate
		{
		};

		/// <see cref="OnValueChanged" />
		protected float _value;

		public EntityValue(string name)
			: base(name)
		{
			IsSerializable = false;
		}

		public EntityValue(string name, float value)
			: base(name)
		{
			_value = value;
			IsSerializable = false;
		}

		public override List<object> Serialize()
		{
			if (!IsSerializable)
				return null;

			object value = new object();
			// Boxing the float here means Deserialize must unbox with a float cast.
			value = Value;

			return new List<object>()
			{
				value
			};
		}

		public override void Deserialize(List<object> data)
		{
			// Expects data from Serialize: element 0 must be a boxed float, or the cast throws.
			Value = (float)data[0];
		}

		/// <summary>
		/// Float value of this Entity, which can be custom specified.
		/// (For custon value, set <see cref="CustomValueGet"/> and <see cref="CustomValueSet"/>).
		/// </summary>
		public virtual float Value
		{
			get
			{
				if (CustomValueGet == null)
					return _value;

				// With a custom getter the stored _value is ignored on reads.
				return CustomValueGet(this);
			}
			set
			{
				if (CustomValueSet == null)
					_value = value;
				else
					_value = CustomValueSet(this, value);

				// Fires on every assignment, even when the new value equals the old one.
				OnValueChanged(this);
			}
		}

		/// <summary>
		/// Delegate called after Value is changed. Pass Entity on whose value is OnChangeEvent is used as first parameter.
		/// </summary>
		public OneParam OnValueChanged
		{
			get { return _onValueChanged; }
			set { _onValueChanged = value; }
		}
	}
}
