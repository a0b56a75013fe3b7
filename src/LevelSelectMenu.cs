/*
 * Builds the level-select screen for the player's current chapter. The chapter's levels, ordered
 * by Index, are split into cloned panels of 12 level nodes each, and the pages are handed to a
 * horizontal scroll-snap controller. The page shown is restored from and saved to PlayerPrefs key
 * "lsmp". Tapping an unlocked node loads that level and destroys this menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectMenu : BaseMenu
{
	#region Components

	public LocalizedText Text_Title;
	public Text Text_Stars;
	public GameObject BonusText;

	public GameObject PanelTemplate;
	public GameObject LevelTemplate;
	public HorizontalScrollSnap controller;

	#endregion

	#region Unity Members

	/// <summary>
	/// The panel that new level nodes are parented to; CreatePanel must set it before
	/// CreateLevelNode runs.
	/// </summary>
	Transform currentPanel;
	bool isReady;

	#endregion

	#region REObject Overrides

	protected override void OnAwake()
	{
		PanelTemplate.SetActive(false);
		LevelTemplate.SetActive(false);

		// The bonus text appears only in chapter 5 while that chapter still has uncollected stars.
		BonusText.SetActive(Player.CurrentChapter == 5 && Player.StarsCollectedForChapter(5) < Player.StarsAvailableForChapter(5));
	}


	void Start()
	{
		CritterEscape.SetThemeToMain();

		int chapterId = Player.CurrentChapter;
		Text_Title.SetSource(CritterEscape.Chapters[chapterId].Name);
		Text_Stars.text = string.Format("{0} / {1}", Player.StarsCollectedForChapter(chapterId), Player.StarsAvailableForChapter(chapterId));

		int index = 0;
		foreach (LevelMetadata level in CritterEscape.Levels.Values.Where((l) => { return l.ChapterId == chapterId; }).OrderBy((l) => { return l.Index; }))
		{
			// A new panel is started at indexes 0, 12, 24 and so on; 20 levels give one panel of
			// 12 and one of 8.
			if (index % 12 == 0) currentPanel = CreatePanel();

			index++;
			CreateLevelNode(level);
		}

		// Defaults to page 1 when nothing has been saved; the value is written back in OnDestroy.
		controller.StartPage = PlayerPrefs.GetInt("lsmp", 1);
		controller.Initialize();

		isReady = true;
	}

	void OnDestroy()
	{
		PlayerPrefs.SetInt("lsmp", controller.TargetPage);
		PlayerPrefs.Save();
	}

	Transform CreatePanel()
	{
		GameObject panel = GameObject.Instantiate(PanelTemplate);
		panel.SetActive(true);

		Transform t = panel.transform;
		t.SetParent(PanelTemplate.transform.parent);
		t.localPosition = PanelTemplate.transform.localPosition;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;

		return t;
	}

	void CreateLevelNode(LevelMetadata level)
	{
		GameObject node = GameObject.Instantiate(LevelTemplate);
		node.SetActive(true);

		Transform t = node.transform;
		t.SetParent(currentPanel);
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;

		node.GetComponent<LevelSelectMenuLevel>().Init(level.LevelId);

		// Stores the level id on the node object; OnLevelTapped reads it back with GetId.
		node.SetId(level.LevelId);
	}

	#endregion

	#region Event Handlers

	public void OnButtonTapped_Back()
	{
		if (isReady == false) return;

		isReady = false;

		UnityEngine.SceneManagement.SceneManager.LoadScene("UI_ChapterSelect");
	}

	public void OnLevelTapped(GameObject obj)
	{
		if (isReady == false) return;

		// Locked levels only log a message, and the menu stays usable.
		if (Player.LevelUnlocked(obj.GetId()))
		{
			isReady = false;

			CritterEscape.LoadLevel(obj.GetId());
			Destroy(gameObject);
		}
		else
		{
			Debug.LogFormat("Level not unlocked");
		}
	}

	#endregion
}
