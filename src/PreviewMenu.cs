using System;
using UnityEngine;

/// <summary>
/// Shows a preview's name and description over the level until it is tapped; the preview and the
/// dismiss callback are set before instantiation so OnAwake can read them.
/// </summary>
public class PreviewMenu : BaseMenu
{
	#region Components

	public LocalizedText Text_Name;
	public LocalizedText Text_Description;

	#endregion

	#region Unity Members

	bool isClosed;

	static PreviewMetadata cachedPreview;
	static Action onDismissed;

	#endregion

	#region Statics

	public static void Show(PreviewMetadata preview, Action onDismissedHandler)
	{
		cachedPreview = preview;
		onDismissed = onDismissedHandler;

		Instantiate(Resources.Load<GameObject>("UI/PreviewMenu"));
	}

	#endregion

	#region REObject Overrides

	protected override void OnAwake()
	{
		Text_Name.SetSource(cachedPreview.Name);
		Text_Description.SetSource(cachedPreview.Description);
	}

	#endregion

	#region Event Handlers

	public void OnTapped()
	{
		// A second tap before the destroy takes effect is ignored.
		if (isClosed) return;

		isClosed = true;

		if (onDismissed != null) onDismissed();

		Destroy(gameObject);
	}

	#endregion
}
