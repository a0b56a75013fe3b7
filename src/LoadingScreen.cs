/*
 * Shows a loading bar while the server manager and a persistent CritterEscape object are set up,
 * then moves to the main menu. If any .txt files sit in the persistent data path, they are deleted
 * and an old save is assumed: every level, three items and all costumes are unlocked and the
 * player is saved. The bar then fills, fades and shrinks before UI_Main loads.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : BaseMenu
{
	#region Inspector Fields

	public bool AllLevelsPlayable;

	#endregion

	#region Components

	public Text Label_Static_Loading;
	public Image LoadingBar_Background;
	public Image LoadingBar_Fill;
	public Slider LoadingBar;

	#endregion

	#region Unity Members

	/// <summary>
	/// Initial bar value, set in Awake.
	/// </summary>
	float progress = 0.1f;

	#endregion



	#region REObject Overrides

	protected override void Awake()
	{
		Time.timeScale = 1f;
		AudioListener.volume = Player.Muted ? 0f : 1f;

		LoadingBar.value = progress;
	}

	IEnumerator Start()
	{
		Time.timeScale = 1f;
		CritterEscape.SetThemeToMain();

		if (ServerManager.Initialized == false)
			ServerManager.Init();

		while (ServerManager.Initialized == false)
		{
			// While waiting on the server, the bar creeps up at 0.1 per second but stops at 0.9.
			if (LoadingBar.value < 0.9f)
				LoadingBar.value += Time.deltaTime * 0.1f;

			yield return null;
		}

		if (CritterEscape.Initialized == false)
		{
			// Created only once and kept across scene loads; the Initialized flag stops later
			// loading screens from making another.
			GameObject go = new GameObject("CritterEscape", typeof(CritterEscape));
			GameObject.DontDestroyOnLoad(go);

			Analytics.StartSession();
			CritterEscape.Initialized = true;
		}

		yield return null; // wait for initialize

		if(CheckForOldSaveFile())
		{
			OldSaveExisted();
		}

		// Fills at 0.25 per second; from 0.9 this takes about 0.4 s.
		while (LoadingBar.value < 1f)
		{
			LoadingBar.value += Time.deltaTime * 0.25f;

			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		Label_Static_Loading.CrossFadeAlpha(0f, 0.25f, true);
		LoadingBar_Background.CrossFadeAlpha(0f, 0.25f, true);
		LoadingBar_Fill.CrossFadeAlpha(0f, 0.25f, true);

		// Estimated time keeps this tween running whatever the time scale is.
		LeanTween.scale(LoadingBar.gameObject, Vector2.zero, 0.25f).setEase(LeanTweenType.easeInBack).setUseEstimatedTime(true);

		yield return new WaitForSeconds(0.25f);

		SceneManager.LoadScene("UI_Main");
	}

	bool CheckForOldSaveFile()
	{
		bool result = false;
		// Every .txt file found is deleted, and any match returns true.
		string[] textFiles = Directory.GetFiles(Application.persistentDataPath, "*.txt");
		if (textFiles != null && textFiles.Length > 0)
		{
			foreach (string s in textFiles)
			{
				Debug.LogFormat("Found txt file [{0}]", s);
				File.Delete(s);
				result = true;
			}
		}
		return result;
	}

	bool TestLoadSave(string id)
	{
		string path = string.Format("{0}/{1}", Application.persistentDataPath, id.Substring(0, 10) + ".txt");
		Debug.LogFormat("Checking for Old Save file at path [{0}]", path);
		if (File.Exists(path))
		{
			Debug.Log("*** FOUND **** Deleting Old Save file");
			File.Delete(path);
			return true;
		}
		return false;
	}
	
	void OldSaveExisted()
	{
		Debug.LogFormat("Unlocking content for old player that upgraded the game.");
		foreach (LevelMetadata level in CritterEscape.Levels.Values)
		{
			// Progress value 1 is set for every level.
			Player.SetLevelProgress(level.LevelId, 1);
		}
		Player.AddItem(1, false);
		Player.AddItem(2, false);
		Player.AddItem(3, false);
		foreach (CostumeMetadata costume in CritterEscape.Costumes.Values)
		{
			// Each costume's progress is set to its own unlock requirement.
			Player.SetCostumeUnlockProgress(costume.Id, costume.UnlockRequirement);
		}
		Player.Save();
	}

	#endregion
}
