/*
 * Serves as the base for unit items built from a weapon kit. The constructor copies the kit's Id
 * and localized name, and GetWeaponKit looks the kit back up by that Id, giving null when the
 * loader lacks it. IsKit and IsWeapon test the runtime type, and ApCost defaults to 0 for
 * subclasses to override.
 */
using System.Runtime.Serialization;
using GarroTix.NetworkedCombatSystem.Model;

namespace GarroTix.NetworkedCombatSystem
{
	[System.Serializable]
	public class SHUnitItem : UnitItem, ISerializable
	{
		protected SHUnitItem(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public SHUnitItem(WeaponKit kit)
		{
			Id = kit.Id;
			Name = kit.LocalizedName;
		}

		public SHUnit GetUnit()
		{
			return base.GetUnit() as SHUnit;
		}

		public WeaponKit GetWeaponKit()
		{
			if (WeaponKitsLoader.Instance.WeaponKits.ContainsKey(Id))
			{
				return WeaponKitsLoader.Instance.WeaponKits[Id];
			}

			return null;
		}

		public virtual void InitValues()
		{
		}

		public bool IsGrenade
		{
			get
			{
				return false;
			}
		}

		public bool IsKit
		{
			get
			{
				return this is SHKit;
			}
		}

		public bool IsWeapon
		{
			get
			{
				return this is SHWeapon;
			}
		}

		public virtual int ApCost
		{
			get
			{
				return 0;
			}
		}
	}
}
