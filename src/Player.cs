using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's place, settings and progress, kept through PlayerPrefs (never in a .txt file,
/// which LoadingScreen deletes as an old save).
/// </summary>
public static class Player
{
	#region Properties

	public static PlayerData Data = new PlayerData();

	/// <summary>
	/// The player's unit in the level being played.
	/// </summary>
	public static REUnit Object;

	public static int CurrentChapter
	{
		get { return PlayerPrefs.GetInt("CurrentChapter"); }
		set { PlayerPrefs.SetInt("CurrentChapter", value); }
	}

	public static int CurrentLevel
	{
		get { return PlayerPrefs.GetInt("CurrentLevel"); }
		set { PlayerPrefs.SetInt("CurrentLevel", value); }
	}

	public static bool Muted
	{
		get { return PlayerPrefs.GetInt("Muted") == 1; }
		set { PlayerPrefs.SetInt("Muted", value ? 1 : 0); }
	}

	public static int ActiveCostume
	{
		get { return PlayerPrefs.GetInt("ActiveCostume"); }
	}

	public static CritterEscape.ControlSchemes ControlScheme
	{
		get { return Data.ControlScheme; }
	}

	/// <summary>
	/// The level with the next Index in the current level's chapter, or 0 when there is none.
	/// </summary>
	public static int NextLevel
	{
		get
		{
			LevelMetadata current = CritterEscape.GetLevelData(CurrentLevel);
			LevelMetadata next = ChapterLevels(current.ChapterId).FirstOrDefault((l) => { return l.Index == current.Index + 1; });
			return next == null ? 0 : next.LevelId;
		}
	}

	#endregion

	#region Progress

	public static int StarsCollectedForLevel(int levelId)
	{
		return PlayerPrefs.GetInt("Level_" + levelId);
	}

	public static int StarsCollectedForChapter(int chapterId)
	{
		return ChapterLevels(chapterId).Sum((l) => { return StarsCollectedForLevel(l.LevelId); });
	}

	public static int StarsAvailableForChapter(int chapterId)
	{
		return ChapterLevels(chapterId).Count() * 3;
	}

	/// <summary>
	/// A chapter's first level is always unlocked; another one is once the level before it, or
	/// the level itself, has stars.
	/// </summary>
	public static bool LevelUnlocked(int levelId)
	{
		LevelMetadata level = CritterEscape.GetLevelData(levelId);
		LevelMetadata previous = ChapterLevels(level.ChapterId).FirstOrDefault((l) => { return l.Index == level.Index - 1; });
		return previous == null || StarsCollectedForLevel(previous.LevelId) > 0 || StarsCollectedForLevel(levelId) > 0;
	}

	/// <summary>
	/// Keeps the best result: fewer stars than the level already has change nothing.
	/// </summary>
	public static void SetLevelProgress(int levelId, int stars)
	{
		if (stars > StarsCollectedForLevel(levelId)) PlayerPrefs.SetInt("Level_" + levelId, stars);
	}

	public static void AddItem(int id, bool save)
	{
		PlayerPrefs.SetInt("Item_" + id, PlayerPrefs.GetInt("Item_" + id) + 1);
		if (save) Save();
	}

	public static void SetCostumeUnlockProgress(int costumeId, int progress)
	{
		PlayerPrefs.SetInt("Costume_" + costumeId, progress);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	#endregion

	#region Helpers

	static IEnumerable<LevelMetadata> ChapterLevels(int chapterId)
	{
		return CritterEscape.Levels.Values.Where((l) => { return l.ChapterId == chapterId; });
	}

	#endregion
}

/// <summary>
/// The player's settings and counts, kept through PlayerPrefs.
/// </summary>
public class PlayerData
{
	public CritterEscape.ControlSchemes ControlScheme
	{
		get { return (CritterEscape.ControlSchemes)PlayerPrefs.GetInt("ControlScheme"); }
	}

	public int TotalButterfliesCollected
	{
		get { return PlayerPrefs.GetInt("TotalButterfliesCollected"); }
	}
}
