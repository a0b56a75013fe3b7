/*
 * Draws a screen-edge arrow toward one enemy unit while that enemy is off screen, and hides the
 * arrow while it is visible. The arrow fades as the player gets farther away. HUD creates one
 * pointer per enemy and passes the enemy through Init. The pointer destroys itself once its target
 * is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDEnemyPointer : MonoBehaviour
{
	#region Components

	public Image Image_Arrow;
	public RectTransform Rect_Arrow;

	#endregion

	#region Unity Members

	REUnit Target;
	/// <summary>
	/// The screen bounds, captured once in Awake.
	/// </summary>
	Rect ScreenRect;

	/// <summary>
	/// Squared distance at which the arrow's alpha reaches zero.
	/// </summary>
	float MaxSqrDistance = 5400f;

	#endregion

	#region Public Methods

	public void Init(REUnit unit)
	{
		Target = unit;
	}

	#endregion

	#region Unity Members

	void Awake()
	{
		ScreenRect = new Rect(0f, 0f, Screen.width, Screen.height);
	}

	void Update()
	{
		if (Target == null)
		{
			Destroy(gameObject);
			return;
		}

		Vector3 delta = Player.Object.CachedTransform.position - Target.CachedTransform.position;
		float sqrDistance = delta.sqrMagnitude;

		Vector3 screenPoint = Camera.main.WorldToScreenPoint(Target.CachedTransform.position);
		if (ScreenRect.Contains(screenPoint) == false)
		{
			// Alpha is 1 - sqrDistance/5400; for example, a squared distance of 2700 gives 0.5.
			Image_Arrow.SetAlpha(1f - (sqrDistance / MaxSqrDistance));
			Rect_Arrow.position = new Vector3(Mathf.Clamp(screenPoint.x, ScreenRect.x, ScreenRect.width), Mathf.Clamp(screenPoint.y, ScreenRect.y, ScreenRect.height), 0f);

			// The unsigned angle between world forward and the direction to the enemy is made
			// negative when the enemy lies at a larger x. The arrow is then rotated by that angle
			// about Z.
			float angle = Vector3.Angle(Target.CachedTransform.position - Player.Object.CachedTransform.position, Vector3.forward) * (Target.CachedTransform.position.x > Player.Object.CachedTransform.position.x ? -1f : 1f);
			Rect_Arrow.eulerAngles = new Vector3(0f, 0f, angle);
		}
		else
		{
			Image_Arrow.SetAlpha(0f);
		}
	}

	#endregion
}
