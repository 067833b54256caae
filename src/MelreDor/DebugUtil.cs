/*
 * Holds a log prefix string, a set of static logging entry points that mirror the
 * UnityEngine.Debug overloads, and a private helper that builds the calling method's namespace,
 * type and name from the stack.
 */
using UnityEngine;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MelreDor
{
	public class DebugUtil
	{
		public static readonly string prefix = "TBGrowToolUnity->";

		public static void Log (string message)
		{
		}
		public static void Log (string message, Object context)
		{
		}

		public static void LogError (string message)
		{
		}

		public static void LogError (string message, Object context)
		{
		}

		public static void LogWarning (string message)
		{
		}

		public static void LogWarning (string message, Object context)
		{
		}

		public static void LogException (System.Exception exception)
		{
		}

		public static void LogException (System.Exception exception, Object context)
		{
		}

		public static void LogWithCallerInfo (string message = "")
		{
		}


		/// <summary>
		/// NoInlining keeps this method as frame 0, so frame 1 is its caller. A call from
		/// MelreDor.Facade.ShowGUI yields "MelreDor.Facade -&gt; ShowGUI".
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static string GetStackInfo ()
		{
			StackTrace stackTrace = new StackTrace ();
			StackFrame stackFrame = stackTrace.GetFrame (1);
			var stackFrameType = stackFrame.GetMethod ().DeclaringType;
			return string.Format ("{0}.{1} -> {2}", stackFrameType.Namespace, stackFrameType.Name, stackFrame.GetMethod ().Name);
		}
	}
}
