/*
 * Exception type for hotkey errors, built from a message and optionally a causing exception.
 */
using System;

namespace sytazo.tools.globalkeys
{
	public class GlobalHotkeyException : Exception
	{
		public GlobalHotkeyException(String message) : base(message)
		{

		}
		/// <summary>
		/// Passes the cause to the base class, which exposes it as InnerException.
		/// </summary>
		public GlobalHotkeyException(String message, Exception inner) : base(message, inner)
		{

		}
	}
}
