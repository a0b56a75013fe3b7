using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
	/// <summary>
	/// Rows give the level, how many prologue levels are already done, the preview's string id (0
	/// when no preview is expected) and whether a tooltip follows.
	/// </summary>
	[Theory]
	[InlineData(1, 0, 271, true)]
	[InlineData(2, 1, 272, false)]
	[InlineData(3, 3, 0, false)]
	[InlineData(101, 0, 251, false)]
	public void Hud_FadesInThenShowsThePreviewAndOnTheFirstPrologueLevelTheTooltip(int level, int prologueDone, int preview, bool tooltip)
	{
		Game.Start();
		for (int i = 1; i <= prologueDone; i++) Player.SetLevelProgress(i, 1);
		CritterEscape.LoadLevel(level);
		Game.Frames(1);
		// Show is called once the level has loaded, and the Single check below still expects
		// exactly one HUD object afterwards.
		HUD.Show();
		Game.Frames(1);

		Assert.Single(Engine.Live, (o) => { return o.GetComponent<HUD>() != null; });
		Assert.True(HUD.instance.Overlay_Fade.color.a > 0.9f);
		// The fade takes about two seconds; 2.05 s of play must leave the overlay fully clear.
		Engine.Run(2.05f);
		Assert.Equal(0f, HUD.instance.Overlay_Fade.color.a);
		PreviewMenu shown = Game.Find<PreviewMenu>();
		Assert.Equal(Game.String(preview), shown == null ? string.Empty : shown.Text_Name.text.text);
		if (shown != null) shown.OnTapped();
		Game.Frames(1);
		// Tapping the preview removes it, and only then may the tooltip appear.
		Assert.Null(Game.Find<PreviewMenu>());
		Assert.Equal(tooltip, Game.Find<Tooltip>() != null);
	}

	/// <summary>
	/// Columns after the scheme are, in order, the challenge name, star, progress, butterfly,
	/// crystal and grassy-hill flags.
	/// </summary>
	[Theory]
	[InlineData(112, 0, false, false, true, false, false, false)]
	[InlineData(109, 0, false, false, false, false, false, false)]
	[InlineData(105, 1, false, false, true, true, false, false)]
	[InlineData(104, 0, false, true, true, false, true, false)]
	[InlineData(101, 0, true, true, true, false, false, false)]
	[InlineData(601, 0, false, false, true, true, false, true)]
	public void Hud_ShowsTheChallengeWidgetsByChallengeAndTheLayoutAndHelpByChapterAndScheme(int level, int scheme, bool name, bool star, bool progress, bool butterfly, bool crystal, bool grassyHill)
	{
		Game.Start();
		PlayerPrefs.SetInt("ControlScheme", scheme);
		CritterEscape.LoadLevel(level);
		Game.Frames(1);
		HUD hud = HUD.instance;

		Assert.Equal(new[] { name, star, progress, butterfly, crystal }, new[] { hud.Challenge_Text.gameObject.activeSelf, hud.Challenge_Star.gameObject.activeSelf, hud.Challenge_Progress.gameObject.activeSelf, hud.Challenge_Butterfly.enabled, hud.Challenge_Crystal.enabled });
		Assert.Equal(new[] { grassyHill, !grassyHill }, new[] { hud.Chapter_GrassyHill.activeSelf, hud.Chapter_Layout.activeSelf });
		Assert.Equal(new[] { scheme == 0, scheme == 1 }, new[] { hud.Help_Draw1.activeSelf, hud.Help_Drag1.activeSelf });
		Assert.True(hud.Button_Pause.activeSelf);
		// The pause title's string id comes from the chapter, so level 601 gives 200 + 601 / 100 =
		// 206 and every 1xx level gives 201.
		Assert.Equal(Game.String(200 + level / 100), hud.Pause_Chapter.text.text);
	}

	[Theory]
	[InlineData(101, "1/4")]
	[InlineData(108, "1/4")]
	[InlineData(102, "2/5")]
	[InlineData(106, "4/6")]
	[InlineData(107, "8/4")]
	[InlineData(104, "9/10")]
	[InlineData(105, "11")]
	public void Hud_ShowsTheProgressOfEachChallengeType(int level, string text)
	{
		Game.Start();
		// The counters are all set to different values so that each expected string shows which of
		// them a challenge type reads.
		PlayerPrefs.SetInt("TotalButterfliesCollected", 11);
		CritterEscape.LoadLevel(level);
		Game.Frames(1);
		CritterEscape.EnemiesDefeated = 1;
		CritterEscape.TotalEnemies = 4;
		CritterEscape.PickupsCollected = 2;
		CritterEscape.TotalPickups = 5;
		CritterEscape.RescuedCritters = 7;
		CritterEscape.LostCritters = 3;
		CritterEscape.TrappedCritters = 6;
		CritterEscape.TimesSeenByEnemies = 8;
		CritterEscape.BonusCrystalsCollected = 9;
		CritterEscape.BonusCrystalsTotal = 10;
		// The counters only reach the widget on the next frame's update.
		Game.Frames(1);

		Assert.Equal(text, HUD.instance.Challenge_Progress.text);
	}

	[Fact]
	public void Hud_SpeedyCountsDownWithoutPausedTimeAndStopsAtTheEnd()
	{
		Game.Start();
		CritterEscape.LoadLevel(103);
		Game.Frames(1);
		Text progress = HUD.instance.Challenge_Progress;

		// The level began 30 s ago with 5 s of it paused, and the expected 0:35 fits a 60 s count:
		// 60 − (30 − 5) = 35.
		CritterEscape.TimeLevelStarted = Time.time - 30f;
		CritterEscape.TimeLevelPaused = 5f;
		Game.Frames(1);
		Assert.Equal("0:35", progress.text);

		// With the end 60 s after the start, 60 − (60 − 5) leaves 0:05.
		CritterEscape.TimeLevelEnded = CritterEscape.TimeLevelStarted + 60f;
		Engine.Run(1f);
		Assert.Equal("0:05", progress.text);

		// Moving the end time later does not change the shown time once the level has ended.
		CritterEscape.TimeLevelEnded = CritterEscape.TimeLevelStarted + 70f;
		Game.Frames(1);
		Assert.Equal("0:05", progress.text);
	}

	[Fact]
	public void Hud_ShowsIconsPulsesTheAlarmAndKeepsTheDPadKnobWithin100()
	{
		Game.Start();
		CritterEscape.LoadLevel(101);
		Game.Frames(1);
		HUD hud = HUD.instance;

		CritterEscape.ChallengeCompleted = true;
		Game.Frames(1);
		Assert.True(hud.Challenge_Complete.enabled);
		// A failed challenge hides the completed icon, so the two never show together.
		CritterEscape.ChallengeFailed = true;
		Game.Frames(2);
		Assert.True(hud.Challenge_Failed.enabled);
		Assert.False(hud.Challenge_Complete.enabled);
		CritterEscape.FoundCrystal = true;
		Game.Frames(1);
		Assert.True(hud.Challenge_Crystal.enabled);

		// For 90 frames the alarm overlay's alpha stays between 0.5 and 1, and 0.1 s more clears
		// it.
		CritterEscape.AlarmDuration = 0.5f;
		for (int i = 0; i < 90; i++)
		{
			Game.Frames(1);
			Assert.InRange(hud.Overlay_Alarm.color.a, 0.5f, 1f);
		}
		Engine.Run(0.1f);
		Assert.Equal(0f, hud.Overlay_Alarm.color.a);

		// Pressing at (600, 300) places the D-pad, and dragging 150 px right moves the knob only
		// 100 units from its base.
		Engine.Pointer(600f, 300f, true);
		Game.Frames(1);
		Assert.True(hud.DPad_Touch.gameObject.activeSelf);
		Engine.Pointer(750f, 300f, true);
		Game.Frames(1);
		Assert.Equal(hud.DPad_Base.localPosition.x + 100f, hud.DPad_Touch.localPosition.x, 3);
		Engine.Pointer(750f, 300f, false);
		Game.Frames(1);
		Assert.False(hud.DPad_Base.gameObject.activeSelf);
	}

	[Fact]
	public void Pause_ButtonsWaitForTheHudThenPauseHelpMuteAndRestart()
	{
		Game.Start();
		CritterEscape.LoadLevel(101);
		Game.Frames(1);
		HUD hud = HUD.instance;
		// Before the fade and preview finish, pause and restart do nothing: time keeps its normal
		// scale and the pause panel stays hidden.
		hud.OnButtonTapped_Pause();
		hud.OnButtonTapped_Restart();
		Assert.Equal(1f, Time.timeScale);
		Assert.False(hud.Panel_Pause.activeSelf);

		Engine.Run(2.1f);
		Game.Find<PreviewMenu>().OnTapped();
		Game.Frames(1);
		hud.OnButtonTapped_Pause();
		Assert.Equal(0.001f, Time.timeScale);
		Assert.False(CritterEscape.GameplayActive);
		Assert.True(hud.Panel_Pause.activeSelf);
		// One second at time scale 0.001 adds only 0.001 s to the paused time.
		Engine.Run(1f);
		Assert.Equal(0.001f, CritterEscape.TimeLevelPaused, 4);
		hud.OnButtonTapped_Help();
		Assert.Equal(new[] { false, false, true }, new[] { hud.Panel_Play.activeSelf, hud.Panel_Pause.activeSelf, hud.Panel_Help.activeSelf });
		hud.OnButtonTapped_Mute();
		Assert.True(hud.Pause_Muted.enabled);
		Assert.Equal(0f, AudioListener.volume);
		// Muting writes Muted=1 to the prefs file in the persistent data folder at once.
		Assert.Contains("Muted=1", File.ReadAllLines(Path.Combine(Application.persistentDataPath, "PlayerPrefs")));
		hud.OnButtonTapped_Mute();
		hud.OnButtonTapped_Unpause();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(CritterEscape.GameplayActive);
		Assert.True(hud.Panel_Play.activeSelf);

		// Restarting waits through a 0.5 s transition, then replaces the HUD with a new one for
		// the same level and restores time scale.
		hud.OnButtonTapped_Pause();
		hud.OnButtonTapped_Restart();
		Engine.Run(0.55f);
		// Unity's null check is true here because the old HUD has been destroyed.
		Assert.True(hud == null);
		Assert.True(HUD.instance != null);
		Assert.Equal(101, Player.CurrentLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// Two prologue levels done sends Forfeit to chapter select, while three sends it to level
	/// select.
	/// </summary>
	[Theory]
	[InlineData(2, "UI_ChapterSelect")]
	[InlineData(3, "UI_LevelSelect")]
	public void Pause_ForfeitLeavesForChapterSelectWhileInTheFirstThreePrologueLevels(int prologueDone, string scene)
	{
		Game.Start();
		for (int i = 1; i <= prologueDone; i++) Player.SetLevelProgress(i, 1);
		Game.Ready(101).OnButtonTapped_Forfeit();
		Engine.Run(0.55f);

		Assert.Equal(scene, Engine.Scene);
		Assert.True(HUD.instance == null);
	}

	[Fact]
	public void Pointers_PointFromTheScreenEdgeAtOffScreenEnemiesAndGoWithThem()
	{
		Game.Start();
		Game.Ready(101);
		HUDEnemyPointer[] pointers = Engine.Live.Where((o) => { return o.activeSelf; }).SelectMany((o) => { return o.GetComponents<HUDEnemyPointer>(); }).ToArray();
		// Level 101 gives one active pointer per enemy, three in all.
		Assert.Equal(3, pointers.Length);
		Game.Frames(1);

		// The last enemy stands 40 units up the screen from the player, off its top edge.
		HUDEnemyPointer far = pointers[2];
		// The first enemy's arrow is fully transparent, while the far one fades by a factor that
		// depends on its distance.
		Assert.Equal(0f, pointers[0].Image_Arrow.color.a);
		Assert.Equal(1f - 1600f / 5400f, far.Image_Arrow.color.a, 3);
		Assert.Equal(new[] { 640f, 720f }, new[] { far.Rect_Arrow.position.x, far.Rect_Arrow.position.y });

		REUnit enemy = REUnit.FindAllUnitsOfType("Enemy")[2];
		enemy.transform.localPosition = new Vector3(-70f, 0f, 0f);
		Game.Frames(1);
		// An enemy to the player's left pins the arrow to the middle of the left edge, turned 90
		// degrees about z.
		Assert.Equal(new[] { 0f, 360f }, new[] { far.Rect_Arrow.position.x, far.Rect_Arrow.position.y });
		Assert.Equal(Quaternion.Euler(new Vector3(0f, 0f, 90f)).z, far.Rect_Arrow.rotation.z, 4);

		// Two frames after its enemy is destroyed the pointer is gone, while the other pointers
		// are kept.
		UnityEngine.Object.Destroy(enemy.gameObject);
		Game.Frames(2);
		Assert.True(far == null);
		Assert.True(pointers[0] != null);
	}

	/// <summary>
	/// Each row gives a tooltip id and its string id under the drawing scheme (0) and under the
	/// dragging scheme (1).
	/// </summary>
	[Theory]
	[InlineData(1, 177, 156)]
	[InlineData(2, 76, 143)]
	[InlineData(3, 144, 155)]
	[InlineData(4, 83, 152)]
	[InlineData(5, 146, 146)]
	[InlineData(6, 147, 151)]
	[InlineData(7, 145, 149)]
	[InlineData(8, 150, 150)]
	[InlineData(9, 0, 0)]
	public void Tooltip_ShowsTheStringOfItsIdForTheControlScheme(int id, int drawing, int dragging)
	{
		// Each scheme gets a fresh start, so the first tooltip does not stay behind into the
		// second pass.
		foreach (int scheme in new[] { 0, 1 })
		{
			Game.Start();
			PlayerPrefs.SetInt("ControlScheme", scheme);
			Tooltip.Show(id);
			Tooltip tooltip = Game.Find<Tooltip>();

			Assert.Equal(Game.String(scheme == 0 ? drawing : dragging), tooltip.gameObject.GetComponentInChildren<LocalizedText>().text.text);
		}
	}

	/// <summary>
	/// A tooltip slides in from x = 1200, ignores taps for its first moments and stays until
	/// another one replaces it.
	/// </summary>
	[Fact]
	public void Tooltip_SlidesInIgnoresEarlyTapsAndIsDismissedBeforeTheNextOne()
	{
		Game.Start();
		int dismissed = 0;
		Tooltip.Show(3, () => { dismissed++; });
		Tooltip first = Game.Find<Tooltip>();
		Assert.Equal(1200f, first.ContentPanel.transform.localPosition.x);

		Engine.Run(0.3f);
		// This tap comes 0.3 s in and is ignored, since the tooltip is still there 0.9 s later.
		first.OnTapped();
		Engine.Run(0.3f);
		Assert.Equal(0f, first.ContentPanel.transform.localPosition.x, 2);
		Engine.Run(0.6f);
		Assert.True(first != null);

		// A new tooltip first slides the old one out, which is destroyed within 0.6 s and runs its
		// dismiss callback exactly once.
		Tooltip.Show(4);
		Engine.Run(0.45f);
		Assert.True(first.ContentPanel.transform.localPosition.x > 100f);
		Engine.Run(0.15f);
		Assert.True(first == null);
		Assert.Equal(1, dismissed);
		Assert.True(Game.Find<Tooltip>().Tooltip4.activeSelf);
	}
}
