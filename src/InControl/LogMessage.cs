/*
 * Pairs a log message's text with one of three severity levels, Info, Warning or Error.
 */
using UnityEngine;

namespace InControl
{
	public enum LogMessageType
	{
		Info,
		Warning,
		Error
	}
	
	public struct LogMessage
	{
		
		public string text;
		public LogMessageType type;
	}
}
