/*
 * Tests booting, the level select menu, and Player's progress rules. Each test starts from
 * Game.Start or Game.Fresh. OpenLevelSelect loads the scene, waits two frames, and then finds the
 * menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
	static LevelSelectMenu OpenLevelSelect()
	{
		// SceneManager.LoadScene takes effect on a later frame, which is why the frames are
		// stepped before the lookup.
		SceneManager.LoadScene("UI_LevelSelect");
		Game.Frames(2);
		return Game.Find<LevelSelectMenu>();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Boot_RunsToMainWithTheManagerAndUnlocksAllForAnOldSave(bool oldSave)
	{
		string folder = Game.Fresh();
		if (oldSave) File.WriteAllText(Path.Combine(folder, "0123456789.txt"), "old");

		SceneManager.LoadScene("UI_Loading");
		Engine.Run(4f);

		Assert.Equal("UI_Main", Engine.Scene);
		Assert.NotNull(Game.Find<CritterEscape>());
		Assert.Empty(Directory.GetFiles(folder, "*.txt"));
		Engine.Reset(folder);
		Assert.Equal(oldSave, CritterEscape.Levels.Keys.All((id) => { return Player.LevelUnlocked(id) && Player.StarsCollectedForLevel(id) == 1; }));
	}

	[Fact]
	public void LevelSelect_ShowsTheChapterInPagesAndKeepsThePage()
	{
		Game.Start();
		Player.CurrentChapter = 1;
		Player.SetLevelProgress(101, 2);
		LevelSelectMenu menu = OpenLevelSelect();
		Assert.Equal("The Meadow", menu.Text_Title.text.text);
		// The 2 stars come from level 101, out of 39 in the chapter.
		Assert.Equal("2 / 39", menu.Text_Stars.text);
		Assert.False(menu.BonusText.activeSelf);
		Transform[] pages = Enumerable.Range(0, menu.controller.transform.childCount).Select((i) => { return menu.controller.transform.GetChild(i); }).Where((p) => { return p.gameObject.activeSelf; }).ToArray();
		// The chapter's 13 levels fill one page of 12 and a second page of 1.
		Assert.Equal(new[] { 12, 1 }, pages.Select((p) => { return p.childCount; }));
		LevelSelectMenuLevel[] nodes = Enumerable.Range(0, 3).Select((i) => { return pages[0].GetChild(i).GetComponent<LevelSelectMenuLevel>(); }).ToArray();
		Assert.Equal(new[] { "1", "2", "3" }, nodes.Select((n) => { return n.LevelText.text; }));
		// Playing 101 unlocks only 102, so the third node is still locked.
		Assert.Equal(new[] { false, false, true }, nodes.Select((n) => { return n.Locked.enabled; }));
		Assert.Equal(new[] { true, true, false }, new[] { nodes[0].Star1.enabled, nodes[0].Star2.enabled, nodes[0].Star3.enabled });
		// Page numbers start at 1. The page set before tapping Back is still there when the menu
		// opens again.
		Assert.Equal(1, menu.controller.TargetPage);

		menu.controller.TargetPage = 2;
		menu.OnButtonTapped_Back();
		Game.Frames(1);
		Assert.Equal("UI_ChapterSelect", Engine.Scene);
		Assert.Equal(2, OpenLevelSelect().controller.TargetPage);
	}

	[Fact]
	public void LevelSelect_Chapter5ShowsTheMiddleStarAndTheBonusWhileStarsAreMissing()
	{
		Game.Start();
		Player.CurrentChapter = 5;
		Player.SetLevelProgress(501, 1);
		// In chapter 5 each node shows only its middle star. The bonus text stays visible until
		// 501 and 502 both have 3 stars.
		Assert.True(OpenLevelSelect().BonusText.activeSelf);
		LevelSelectMenuLevel first = Game.WithId(501).GetComponent<LevelSelectMenuLevel>();
		Assert.False(first.Star1.transform.parent.gameObject.activeSelf);
		Assert.False(first.Star3.transform.parent.gameObject.activeSelf);
		Assert.True(first.Star2.enabled);
		Assert.False(Game.WithId(502).GetComponent<LevelSelectMenuLevel>().Star2.enabled);

		Player.SetLevelProgress(501, 3);
		Player.SetLevelProgress(502, 3);
		Assert.False(OpenLevelSelect().BonusText.activeSelf);
	}

	[Fact]
	public void LevelSelect_ATapLoadsAnUnlockedLevelOnly()
	{
		Game.Start();
		LevelSelectMenu menu = OpenLevelSelect();

		// Prologue level 2 is still locked, so tapping it loads nothing and leaves the menu in
		// place.
		menu.OnLevelTapped(Game.WithId(2));
		Game.Frames(2);
		Assert.True(menu != null);
		Assert.Null(Game.Find<REUnit>());

		menu.OnLevelTapped(Game.WithId(1));
		// Tapping an unlocked level creates four REUnit objects at once, and the HUD appears on
		// the next frame.
		Assert.Equal(4, Engine.Live.Count((o) => { return o.GetComponent<REUnit>() != null; }));
		Assert.True(HUD.instance == null);
		Game.Frames(1);
		Assert.True(menu == null);
		Assert.True(HUD.instance != null);
		Assert.Equal(1, Player.CurrentLevel);
	}

	[Fact]
	public void Player_UnlocksInOrderKeepsTheBestAndFindsTheNextLevel()
	{
		Game.Start();
		Assert.True(Player.LevelUnlocked(101));
		Assert.False(Player.LevelUnlocked(102));

		Player.SetLevelProgress(101, 2);
		// A lower score does not replace the best one, and setting progress on 103 unlocks it
		// directly.
		Player.SetLevelProgress(101, 1);
		Player.SetLevelProgress(103, 1);
		Assert.Equal(2, Player.StarsCollectedForLevel(101));
		Assert.True(Player.LevelUnlocked(102));
		Assert.True(Player.LevelUnlocked(103));
		Assert.False(Player.LevelUnlocked(105));

		Player.CurrentLevel = 112;
		Assert.Equal(113, Player.NextLevel);
		Player.CurrentLevel = 113;
		// Level 113 ends its chapter, so there is no next level and NextLevel is 0.
		Assert.Equal(0, Player.NextLevel);

		Assert.Equal(1, CritterEscape.CurrentPrologueLevel);
		// Finishing prologue level 2 moves CurrentPrologueLevel forward.
		Player.SetLevelProgress(2, 1);
		Assert.Equal(2, CritterEscape.CurrentPrologueLevel);
	}
}
