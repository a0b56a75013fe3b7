using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
	static readonly ConditionalWeakTable<GameObject, object> ids = new ConditionalWeakTable<GameObject, object>();

	/// <summary>
	/// Sets the alpha of the graphic's colour at once. The flag of the two-argument calls changes
	/// nothing here.
	/// </summary>
	public static void SetAlpha(this Graphic graphic, float alpha, bool flag = true)
	{
		Color color = graphic.color;
		color.a = alpha;
		graphic.color = color;
	}

	public static void SetId(this GameObject gameObject, int id)
	{
		ids.AddOrUpdate(gameObject, id);
	}

	/// <summary>
	/// 0 when no id was set.
	/// </summary>
	public static int GetId(this GameObject gameObject)
	{
		object id;
		return ids.TryGetValue(gameObject, out id) ? (int)id : 0;
	}
}
