// Stand-in for the analytics service: a session start is logged to the console.
using UnityEngine;

public static class Analytics
{
	public static void StartSession() { Debug.Log("Analytics stand-in: session started"); }
}
