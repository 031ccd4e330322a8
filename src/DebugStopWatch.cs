/*
 * Timing hooks marked Conditional("DEBUG"), so calls to them are compiled out unless DEBUG is
 * defined.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Solitaire
{
	public struct DebugStopWatch
	{
		[Conditional("DEBUG")]
		static public void Start(string logPrefix)
		{
		}
		[Conditional("DEBUG")]
		static public void StopAndLog() { }
	}
}
