using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit of a level, the player's or an enemy, known by its type name.
/// </summary>
public class REUnit : MonoBehaviour
{
	#region Components

	public string Type;
	public Transform CachedTransform;

	#endregion

	#region Statics

	static readonly List<REUnit> units = new List<REUnit>();

	public static List<REUnit> FindAllUnitsOfType(string type)
	{
		return units.FindAll((u) => { return u.Type == type; });
	}

	#endregion

	#region Unity Members

	void Awake()
	{
		CachedTransform = transform;
		units.Add(this);

		if (Type == "Player") Player.Object = this;
	}

	void OnDestroy()
	{
		units.Remove(this);
	}

	#endregion
}
