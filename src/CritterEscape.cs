using System;
using System.Collections.Generic;
using System.Linq;
using Norvelia.Core.Client.Utilities;
using UnityEngine;

/// <summary>
/// The game manager, one object kept across scenes: it loads the metadata, starts and ends levels
/// and holds the state of the level being played, which HUD and TallyMenu read.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class CritterEscape : MonoBehaviour
{
	#region Enums

	public enum ControlSchemes
	{
		DPad = 0,
		Drag
	}

	/// <summary>
	/// The values are the challenge ids of the metadata, since HUD casts an id straight to this type.
	/// </summary>
	public enum ChallengeTypes
	{
		Bully = 1,
		Clever = 2,
		Greedy = 3,
		Heroic = 4,
		Showoff = 5,
		Speedy = 6,
		Bonus = 10,
		Butterflies = 11
	}

	#endregion

	#region Metadata

	public static Dictionary<int, LevelMetadata> Levels;
	public static Dictionary<int, ChapterMetadata> Chapters;
	public static Dictionary<int, CostumeMetadata> Costumes;
	public static Dictionary<int, PreviewMetadata> Previews;
	static Dictionary<int, ChallengeMetadata> Challenges;

	[Serializable]
	public class Tables
	{
		public LevelMetadata[] Levels;
		public ChapterMetadata[] Chapters;
		public ChallengeMetadata[] Challenges;
		public CostumeMetadata[] Costumes;
		public PreviewMetadata[] Previews;
	}

	#endregion

	#region Level State

	public static bool Initialized;
	public static bool GameplayActive, LevelEscaped, FoundCrystal, ChallengeCompleted, ChallengeFailed;
	public static int BonusCrystalsCollected, BonusCrystalsTotal, EnemiesDefeated, TotalEnemies, PickupsCollected, TotalPickups;
	public static int RescuedCritters, LostCritters, TrappedCritters, TimesSeenByEnemies;
	public static float TimeLevelStarted, TimeLevelEnded, TimeLevelPaused, AlarmDuration;

	public static event Action OnLevelCompleted;
	public static event Action OnLevelFailed;

	static CritterEscape instance;
	static GameObject level;

	/// <summary>
	/// The player's place in the prologue (chapter 0): its levels with stars, plus one.
	/// </summary>
	public static int CurrentPrologueLevel
	{
		get { return Levels.Values.Count((l) => { return l.ChapterId == 0 && Player.StarsCollectedForLevel(l.LevelId) > 0; }) + 1; }
	}

	/// <summary>
	/// The challenge earns its star, check and count only when completed and not also failed.
	/// </summary>
	public static bool ChallengeEarned
	{
		get { return ChallengeCompleted && !ChallengeFailed; }
	}

	#endregion

	#region Unity Members

	void Awake()
	{
		instance = this;

		Tables tables = JsonUtility.FromJson<Tables>(Resources.Load<TextAsset>("Metadata").text);
		Levels = tables.Levels.ToDictionary((l) => { return l.LevelId; });
		Chapters = tables.Chapters.ToDictionary((c) => { return c.Id; });
		Challenges = tables.Challenges.ToDictionary((c) => { return c.Id; });
		Costumes = tables.Costumes.ToDictionary((c) => { return c.Id; });
		Previews = tables.Previews.ToDictionary((p) => { return p.Id; });
	}

	void Update()
	{
		if (AlarmDuration > 0f) AlarmDuration = Mathf.Max(0f, AlarmDuration - Time.deltaTime);

		// Paused time counts between the start and the end of a level while gameplay is off.
		if (TimeLevelStarted > 0f && TimeLevelEnded == 0f && GameplayActive == false) TimeLevelPaused += Time.deltaTime;
	}

	#endregion

	#region Public Methods

	public static LevelMetadata GetLevelData(int id)
	{
		return Levels[id];
	}

	public static ChapterMetadata GetChapterData(int id)
	{
		return Chapters[id];
	}

	public static ChallengeMetadata GetChallengeData(int id)
	{
		return Challenges[id];
	}

	public static void ToggleSound()
	{
		Player.Muted = !Player.Muted;
		AudioListener.volume = Player.Muted ? 0f : 1f;
		Player.Save();
	}

	/// <summary>
	/// Plays the main theme; before the manager exists there is nothing to play it on.
	/// </summary>
	public static void SetThemeToMain()
	{
		if (instance == null) return;

		AudioSource music = instance.GetComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>("Music/Theme_Main");
		music.Play();
	}

	/// <summary>
	/// Replaces the level object with the level's prefab, without changing scene, and starts the
	/// level a frame later, once a HUD that the caller destroys is gone.
	/// </summary>
	public static void LoadLevel(int id)
	{
		Player.CurrentLevel = id;
		Player.CurrentChapter = Levels[id].ChapterId;

		GameplayActive = LevelEscaped = FoundCrystal = ChallengeCompleted = ChallengeFailed = false;
		BonusCrystalsCollected = BonusCrystalsTotal = EnemiesDefeated = TotalEnemies = PickupsCollected = TotalPickups = 0;
		RescuedCritters = LostCritters = TrappedCritters = TimesSeenByEnemies = 0;
		TimeLevelStarted = TimeLevelEnded = TimeLevelPaused = AlarmDuration = 0f;

		if (level != null) Destroy(level);
		level = Instantiate(Resources.Load<GameObject>(string.Format("Levels/Level_{0}", id)));

		ThreadedDelegate.ExecuteDelayed(0f, () =>
		{
			TimeLevelStarted = Time.time;
			GameplayActive = true;
			HUD.Show();
		});
	}

	/// <summary>
	/// Called by the gameplay when the player escapes or fails. An escape records the stars that
	/// the tally counts and opens the results screen; a failure loads the level again. Either waits
	/// for the HUD's one-second fade and removes the HUD.
	/// </summary>
	public static void EndLevel(bool escaped)
	{
		LevelEscaped = escaped;
		TimeLevelEnded = Time.time;
		GameplayActive = false;

		if (escaped)
		{
			Player.SetLevelProgress(Player.CurrentLevel, 1 + (FoundCrystal ? 1 : 0) + (ChallengeEarned ? 1 : 0));
			Player.Save();

			if (OnLevelCompleted != null) OnLevelCompleted();
		}
		else if (OnLevelFailed != null) OnLevelFailed();

		ThreadedDelegate.ExecuteDelayed(1f, () =>
		{
			if (HUD.instance != null) Destroy(HUD.instance.gameObject);

			if (escaped)
				Instantiate(Resources.Load<GameObject>("UI/TallyMenu"));
			else
				LoadLevel(Player.CurrentLevel);
		});
	}

	#endregion
}
