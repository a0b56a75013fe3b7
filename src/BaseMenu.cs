using UnityEngine;

/// <summary>
/// Base of the menus: Awake hands on to OnAwake, which each menu overrides for its own setup.
/// </summary>
public class BaseMenu : MonoBehaviour
{
	#region REObject Overrides

	protected virtual void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	#endregion
}
