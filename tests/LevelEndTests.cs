/*
 * Tests the end-of-level flow: saving stars when a level is escaped, the fade that follows, the
 * tally screen's reveal and buttons, and the mascot's swipe reactions. Each test starts with
 * Game.Start and moves time on with Engine.Run or Game.Frames. The Escape helper sets the outcome
 * flags before ending the level with success, so the tests that use it begin as soon as the tally
 * appears.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
	/// <summary>
	/// Runs 0.99 seconds, which the first test shows is too early for the tally. It then steps one
	/// frame at a time until the TallyMenu exists and returns it.
	/// </summary>
	static TallyMenu Escape(int level, bool crystal, bool completed, bool failed)
	{
		Game.Ready(level);
		// The flags are set before EndLevel because the first test shows the stars are saved
		// during that call.
		CritterEscape.FoundCrystal = crystal;
		CritterEscape.ChallengeCompleted = completed;
		CritterEscape.ChallengeFailed = failed;
		CritterEscape.EndLevel(true);
		Engine.Run(0.99f);
		while (Game.Find<TallyMenu>() == null) Game.Frames(1);
		return Game.Find<TallyMenu>();
	}

	/// <summary>
	/// Presses the pointer at x, with y fixed at 300, and steps one frame. Calls in a row form a
	/// single drag.
	/// </summary>
	static void SwipeTo(float x)
	{
		Engine.Pointer(x, 300f, true);
		Game.Frames(1);
	}

	[Fact]
	public void LevelEnd_AnEscapeSavesTheStarsAndOpensTheTallyAndAFailureReloads()
	{
		Game.Start();
		HUD hud = Game.Ready(102);
		CritterEscape.FoundCrystal = true;
		CritterEscape.EndLevel(true);
		// Finding the crystal alone gives 2 stars, and they are written to the PlayerPrefs file at
		// once.
		Assert.Contains("Level_102=2", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs")));
		Assert.False(CritterEscape.GameplayActive);
		Engine.Run(0.5f);
		// At 0.5 seconds the fade alpha is about half, and the tally appears only after about 1.05
		// seconds.
		Assert.InRange(hud.Overlay_Fade.color.a, 0.4f, 0.6f);
		Assert.Null(Game.Find<TallyMenu>());
		Engine.Run(0.55f);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the HUD
		// was torn down.
		Assert.True(hud == null);
		Assert.NotNull(Game.Find<TallyMenu>());

		Game.Start();
		hud = Game.Ready(102);
		// A failed end fades the same way but reloads the level with a new HUD, with no tally and
		// no stars.
		CritterEscape.EndLevel(false);
		Engine.Run(0.5f);
		Assert.InRange(hud.Overlay_Fade.color.a, 0.4f, 0.6f);
		Engine.Run(0.55f);
		Assert.True(hud == null);
		Assert.True(HUD.instance != null);
		Assert.Null(Game.Find<TallyMenu>());
		Assert.Equal(0, Player.StarsCollectedForLevel(102));
	}

	[Theory]
	[InlineData(false, false, false, 68, 1, "Score_Bad_", "idle_bad_1", 0, null)]
	[InlineData(true, false, false, 69, 2, "Score_Good_", "idle_good_1", 5, "tally_5_critter")]
	[InlineData(true, true, false, 67, 3, "Score_Awesome_", "idle_awesome_1", 9, "tally_9")]
	[InlineData(true, true, true, 69, 2, "Score_Good_", "idle_good_1", 0, null)]
	public void Tally_RevealsChecksStarsResultAndTheMascotsReaction(bool crystal, bool completed, bool failed, int result, int stars, string reaction, string idle, int costume, string material)
	{
		Game.Start();
		PlayerPrefs.SetInt("ActiveCostume", costume);
		TallyMenu tally = Escape(102, crystal, completed, failed);
		TallyIntro intro = tally.Intro;
		Animation critter = intro.Critter.GetComponent<Animation>();

		GameObject helmet = intro.Helmet;

		Assert.Equal(Game.String(result), tally.Text_Result.text.text);
		Assert.Equal(Player.StarsCollectedForChapter(1) + " / 39", tally.Text_Stars.text);
		Game.Frames(1);
		Assert.StartsWith(reaction, critter.playing);
		Assert.Equal(material, intro.CritterRenderer.material == null ? null : intro.CritterRenderer.material.name);
		Game.Frames(1);
		// After one frame the original helmet is destroyed and replaced by one named "Helmet"
		// under the intro.
		Assert.True(helmet == null);
		Assert.Equal(new[] { "Helmet", intro.name }, new[] { intro.Helmet.name, intro.Helmet.transform.parent.name });
		Engine.Run(4f);

		// The first check is always lit. The third is lit only when the challenge is completed and
		// not failed.
		Assert.Equal(new[] { true, crystal, completed && !failed }, new[] { tally.Image_Check1, tally.Image_Check2, tally.Image_Check3 }.Select((i) => { return i.color.a == 1f; }));
		Assert.Equal(stars, new[] { tally.Image_Star1, tally.Image_Star2, tally.Image_Star3 }.Count((i) => { return i.color.a == 1f; }));
		Assert.Equal(idle, critter.playing);
		Assert.Equal(reaction == "Score_Awesome_" ? "ThreeStarsChime" : "LevelComplete", intro.Source.clip.name);
	}

	[Fact]
	public void Tally_ButtonsWaitForTheRevealThenGoToTheNextLevelReplayOrLevelSelect()
	{
		Game.Start();
		TallyMenu tally = Escape(112, false, false, false);
		Animation critter = tally.Intro.Critter.GetComponent<Animation>();
		Assert.True(tally.Button_Next.gameObject.activeSelf);
		// A Next tap at 1 second is ignored because the reaction is still playing. A tap after the
		// reveal plays "continue" and loads level 113.
		Engine.Run(1f);
		tally.OnButtonTapped_Next();
		Engine.Run(2.1f);
		Assert.Equal("idle_bad_1", critter.playing);
		tally.OnButtonTapped_Next();
		Assert.Equal("continue", critter.playing);
		Engine.Run(1.15f);
		Assert.True(tally == null);
		Assert.Equal(113, Player.CurrentLevel);

		tally = Escape(113, false, false, false);
		critter = tally.Intro.Critter.GetComponent<Animation>();
		// Level 113 has no next level (NextLevel is 0), so the Next button is hidden.
		Assert.False(tally.Button_Next.gameObject.activeSelf);
		Engine.Run(3f);
		tally.OnButtonTapped_Replay();
		Assert.Equal("retry", critter.playing);
		Engine.Run(1.7f);
		Assert.True(tally == null);
		Assert.True(HUD.instance != null);
		Assert.Equal(113, Player.CurrentLevel);

		tally = Escape(113, false, false, false);
		critter = tally.Intro.Critter.GetComponent<Animation>();
		Engine.Run(3.1f);
		tally.OnButtonTapped_Back();
		Assert.Equal("wave", critter.playing);
		// Swipes made while the wave plays do not start a spin.
		SwipeTo(300f);
		SwipeTo(100f);
		Assert.Equal("wave", critter.playing);
		Engine.Run(1.8f);
		Assert.Equal("UI_LevelSelect", Engine.Scene);
	}

	[Fact]
	public void TallyIntro_SpinsOnASwipeOf30AfterTheIntroThenLooksAnnoyed()
	{
		Game.Start();
		TallyMenu tally = Escape(102, false, false, false);
		Animation critter = tally.Intro.Critter.GetComponent<Animation>();
		Game.Frames(1);
		// A drag made during the score reaction is ignored. After the intro, a 20-unit move does
		// not spin, but 40 units from 300 spins right. The critter then looks annoyed, returns to
		// idle, and a drag back to 200 spins left.
		SwipeTo(100f);
		SwipeTo(300f);
		Assert.StartsWith("Score_Bad_", critter.playing);
		Engine.Run(3.1f);

		SwipeTo(320f);
		Assert.Equal("idle_bad_1", critter.playing);
		SwipeTo(340f);
		Assert.Equal("spin_right", critter.playing);
		Engine.Run(1.05f);
		Assert.Equal("annoyed", critter.playing);
		Engine.Run(2.05f);
		Assert.Equal("idle_bad_1", critter.playing);

		SwipeTo(200f);
		Assert.Equal("spin_left", critter.playing);
	}
}
