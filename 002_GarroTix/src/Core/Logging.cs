/*
 * Both Log methods have empty bodies, so every call discards its message whatever CurrentLogLevel
 * is set to (default WARN). This class never invokes the four delegate fields.
 */
using System;

namespace GarroTix.Core
{
	[Obsolete]
	public static class Logging
	{
		private static LogLevel currentLogLevel = LogLevel.WARN;

		public static LogLevel CurrentLogLevel 
		{
			get { return currentLogLevel; }
			set { currentLogLevel = value; }
		}

		public delegate void OnLogMessageDelegate (string message);
		public static OnLogMessageDelegate onDebug;
		public static OnLogMessageDelegate onInfo;
		public static OnLogMessageDelegate onWarn;
		public static OnLogMessageDelegate onError;

		public static void Log (string message)
		{
		}


		public static void Log (LogLevel level, string message)
		{
		}
	}
}
