using System;
using System.Reflection;
using UnityEngine;

namespace GarroTix.Core
{
	public class Configuration
	{
		/// <summary>
		/// Joined with ACHIEVEMENT_RESOURCE_RELATIVE_PATH this gives "GarroTix/Achievements", so
		/// the trailing slash is needed.
		/// </summary>
		public static readonly string RESOURCE_BASE_PATH 		= "GarroTix/";
		public static readonly string ACHIEVEMENT_RESOURCE_RELATIVE_PATH = "Achievements";
		public static readonly string UNITGENERATOR_CONFIG_FILE	= "UnitGenerator";

		// If the encryption of the save system should be used (true) or not (false)
		public static readonly bool USE_ENCRYPTED_SAVE		= true;

		/// <summary> The assembly containing the user's implementation of MissionControl and WeaponSystem </summary>
		public static Assembly GameAssembly
		{
			get;
			set;
		}

		public static bool SaveStatisticsMessages = true;

		private static bool freeUnitsPlacementMode = false;
		
		public static bool FreeUnitsPlacementMode
		{
			get { return freeUnitsPlacementMode; }
			set { freeUnitsPlacementMode = value; }
		}

		/// <summary>
		/// Search order is Type.GetType, then the assembly calling this method, then GameAssembly.
		/// Returns null if none of them finds the type.
		/// </summary>
		public static Type GetType(string typeName)
		{
			Type type = System.Type.GetType(typeName);

			if (type == null)
			{
				type = Assembly.GetCallingAssembly().GetType(typeName);
			}

			if (type == null && GameAssembly != null)
			{
				type = GameAssembly.GetType(typeName);
			}

			if (type == null)
			{
				Logging.Log(LogLevel.WARN, "Type not found: " + typeName);
			}

			return type;
		}
	}
}
