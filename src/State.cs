/*
 * Performs a guarded enum state change: the state becomes nextState only when all of its bits are
 * contained in allowedStates. The return value reports whether the change happened.
 */
using UnityEngine;

public static class State
{
	public static bool AssertAndChangeState<T>(ref T state, T allowedStates, T nextState) where T : struct, System.IComparable, System.IConvertible
		{
		
			// make sure T is an enum
			EnumExtentions.AssertIsEnum<T>();
		
			// A zero state passes any mask. For example, state 2 with allowed 6 passes, while
			// state 1 does not.
			if (EnumExtentions.IsSet(state, allowedStates))
			{
				state = nextState;
				return true;
			}
		
			return false;
		}
}
