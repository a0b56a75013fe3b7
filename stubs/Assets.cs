// Stands in for the engine's scenes and prefabs, engine assets that are not written: each is laid
// out from its root component, every public field of a UnityEngine.Object type getting a plain
// child named after the field, plus the few objects that the code needs beyond that.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Assets
{
	static readonly Dictionary<string, Type> roots = new Dictionary<string, Type>
	{
		{ "UI_Loading", typeof(LoadingScreen) }, { "UI_LevelSelect", typeof(LevelSelectMenu) },
		{ "UI/HUD", typeof(HUD) }, { "UI/Tooltip", typeof(Tooltip) }, { "UI/PreviewMenu", typeof(PreviewMenu) }, { "UI/TallyMenu", typeof(TallyMenu) },
	};

	/// <summary>
	/// The layout of a scene or prefab, or null for an empty scene (UI_Main, UI_ChapterSelect) and
	/// for what is not laid out here.
	/// </summary>
	internal static GameObject Build(string name)
	{
		if (name.StartsWith("Levels/")) return Level(name.Substring(7));
		Type type;
		if (!roots.TryGetValue(name, out type)) return null;

		GameObject root = new GameObject(type.Name);
		Component main = root.AddComponent(type);
		Fill(main);
		if (main is HUD hud)
		{
			root.AddComponent<Canvas>();
			Fill(hud.Template_EnemyPointer.AddComponent<HUDEnemyPointer>());
		}
		else if (main is Tooltip tooltip)
			new GameObject("Text", typeof(LocalizedText)).transform.SetParent(tooltip.ContentPanel.transform);
		else if (main is TallyMenu tally)
			tally.Intro.Critter.AddComponent<Animation>();
		else if (main is LevelSelectMenu menu)
		{
			LevelSelectMenuLevel level = menu.LevelTemplate.AddComponent<LevelSelectMenuLevel>();
			Fill(level);
			foreach (Image star in new[] { level.Star1, level.Star2, level.Star3 })
			{
				GameObject frame = new GameObject(star.name + "_Frame");
				frame.transform.SetParent(level.transform);
				star.transform.SetParent(frame.transform);
			}
			menu.PanelTemplate.transform.SetParent(menu.controller.transform);
		}
		return root;
	}

	static void Fill(Component owner)
	{
		foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) continue;
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
				asset.name = field.Name;
				field.SetValue(owner, asset);
				continue;
			}
			GameObject child = new GameObject(field.Name);
			child.transform.SetParent(owner.transform);
			Component part = type == typeof(GameObject) ? null : child.GetComponent(type) ?? child.AddComponent(type);
			field.SetValue(owner, part ?? (object)child);
			if (part is MonoBehaviour && type.Namespace == null) Fill(part);
		}
	}

	/// <summary>
	/// A main camera above the player's unit and three enemies, the last one off the top of the
	/// screen.
	/// </summary>
	static GameObject Level(string name)
	{
		GameObject level = new GameObject(name);
		Place(level, "Main Camera", new Vector3(0f, 10f, 0f)).AddComponent<Camera>();
		Place(level, "Player", Vector3.zero).AddComponent<REUnit>().Type = "Player";
		Place(level, "Enemy", new Vector3(20f, 0f, 10f)).AddComponent<REUnit>().Type = "Enemy";
		Place(level, "Enemy", new Vector3(-30f, 0f, -15f)).AddComponent<REUnit>().Type = "Enemy";
		Place(level, "Enemy", new Vector3(0f, 0f, 40f)).AddComponent<REUnit>().Type = "Enemy";
		return level;
	}

	static GameObject Place(GameObject level, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(level.transform);
		go.transform.localPosition = position;
		return go;
	}
}
