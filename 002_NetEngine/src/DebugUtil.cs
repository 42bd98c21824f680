/*
 * Holds two parameterless static methods whose bodies are empty, so calling them has no effect.
 */
using UnityEngine;

public class DebugUtil
{
	public static void MarkTime ()
	{}

	public static void PrintDuration ()
	{}
}
