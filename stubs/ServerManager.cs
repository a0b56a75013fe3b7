// Stand-in for the game's server manager: the game's server cannot be had, so Init marks the
// connection ready without one.
using UnityEngine;

public static class ServerManager
{
	public static bool Initialized;

	public static void Init()
	{
		Debug.Log("ServerManager stand-in: no server, ready at once");
		Initialized = true;
	}
}
