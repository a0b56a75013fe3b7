/*
 * Runs the in-level heads-up display: it fades the scene in, shows a preview if the level has one,
 * then enables the pause controls and adds enemy pointers. Each frame it moves the on-screen
 * d-pad, refreshes the challenge badges and progress text from CritterEscape's static counters,
 * and pulses the alarm overlay. Show sets a static fade flag before the prefab is created, because
 * OnAwake reads it to pick the starting overlay alpha. The pause, restart and forfeit buttons are
 * ignored until OnReadyToBegin sets isReady. Restart and forfeit clear it again so that a second
 * tap during their fade-out does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUD : BaseMenu
{
	#region Components

	public GameObject Panel_Play;
	public GameObject Panel_Pause;
	public GameObject Panel_Help;

	public GameObject Chapter_GrassyHill;
	public GameObject Chapter_Layout;
	public Image Overlay_Fade;
	public Image Overlay_Alarm;
	public Image Overlay_Goggles;

	public LocalizedText Challenge_Text;
	public Text Challenge_Progress;
	public Image Challenge_Butterfly;
	public Image Challenge_Crystal;
	public Image Challenge_Star;
	public Image Challenge_Complete;
	public Image Challenge_Failed;

	public GameObject Button_Pause;
	public GameObject Template_EnemyPointer;

	public Transform DPad_Base;
	public Transform DPad_Touch;

	public Image Pause_Muted;
	public LocalizedText Pause_Chapter;
	public LocalizedText Pause_ChallengeName;
	public LocalizedText Pause_ChallengeDescription;
	public Text Pause_Level;

	public GameObject Help_Draw1;
	public GameObject Help_Draw2;
	public GameObject Help_Drag1;
	public GameObject Help_Drag2;

	#endregion

	#region Constants

	/// <summary>
	/// Assigned in OnAwake to the most recently created HUD; Show uses it to avoid creating a
	/// second one.
	/// </summary>
	public static HUD instance;

	#endregion

	#region Unity Members

	/// <summary>
	/// False until the intro fade and any preview have finished, and false again once restart or
	/// forfeit begins; the button handlers check it.
	/// </summary>
	bool isReady;
	/// <summary>
	/// Seconds the alarm has been pulsing; it drives the sine in Update and is reset to zero when
	/// the alarm ends.
	/// </summary>
	float alarmCounter;
	LevelMetadata cachedLevel;
	ChapterMetadata cachedChapter;
	ChallengeMetadata cachedChallenge;
	/// <summary>
	/// True while a press is held under the d-pad scheme, so the base is placed only on the press
	/// frame.
	/// </summary>
	bool dPadActive;

	#endregion

	#region Properties

	/// <summary>
	/// Pointer position in this canvas's local coordinates, found by mapping Input.mousePosition
	/// through the canvas's world camera, so the d-pad transforms can use it directly as a
	/// localPosition.
	/// </summary>
	Vector3 mousePosition
	{
		get
		{
			Vector2 localMousePosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, Input.mousePosition, GetComponent<Canvas>().worldCamera, out localMousePosition);
			return localMousePosition;
		}
	}

	#endregion

	#region Statics

	/// <summary>
	/// Only records the fade choice if a HUD already exists; otherwise the prefab loaded from
	/// Resources "UI/HUD" is created and its OnAwake picks up needsFade.
	/// </summary>
	public static void Show(bool fadeIn = true)
	{
		needsFade = fadeIn;

		if (instance == null)
			Instantiate(Resources.Load("UI/HUD", typeof(GameObject)));
	}

	static bool needsFade = false;

	#endregion




	#region REObject Overrides

	protected override void OnAwake()
	{
		base.OnAwake();

		instance = this;

		// These static events are removed again in OnDestroy.
		CritterEscape.OnLevelCompleted += CritterEscape_OnLevelCompleted;
		CritterEscape.OnLevelFailed += CritterEscape_OnLevelFailed;

		Panel_Play.SetActive(true);
		Panel_Pause.SetActive(false);
		Panel_Help.SetActive(false);

		Overlay_Alarm.SetAlpha(0f);
		// Starts opaque when a fade-in is wanted; Start then tweens it to transparent.
		Overlay_Fade.SetAlpha(needsFade ? 1f : 0f);
		Overlay_Goggles.SetAlpha(0f);

		Button_Pause.SetActive(Player.CurrentChapter != 0);
		Template_EnemyPointer.SetActive(false);

		DPad_Base.gameObject.SetActive(false);
		DPad_Touch.gameObject.SetActive(false);

		Challenge_Butterfly.enabled = false;
		Challenge_Crystal.enabled = false;
		Challenge_Star.enabled = true;
		Challenge_Complete.enabled = false;
		Challenge_Failed.enabled = false;

		// The level, chapter and challenge data are looked up once and cached here; Update reads
		// the cached challenge and level every frame.
		cachedLevel = CritterEscape.GetLevelData(Player.CurrentLevel);
		cachedChapter = CritterEscape.GetChapterData(cachedLevel.ChapterId);
		cachedChallenge = CritterEscape.GetChallengeData(cachedLevel.Challenge);

		Challenge_Text.SetSource(cachedChallenge.Name);

		Chapter_GrassyHill.SetActive(false);
		if (Player.CurrentChapter == 6)
		{
			Chapter_GrassyHill.SetActive(true);
			Chapter_Layout.SetActive(false);
		}

		Pause_Chapter.SetSource(cachedChapter.Name);
		Pause_Level.text = cachedLevel.Index.ToString();

		Pause_ChallengeName.SetSource(cachedChallenge.Name);
		Pause_ChallengeDescription.SetSource(cachedChallenge.Description);

		Pause_Muted.enabled = Player.Muted;

		if (Player.ControlScheme == CritterEscape.ControlSchemes.DPad)
		{
			Help_Draw1.SetActive(true);
			Help_Draw2.SetActive(true);
			Help_Drag1.SetActive(false);
			Help_Drag2.SetActive(false);
		}
		else
		{
			Help_Draw1.SetActive(false);
			Help_Draw2.SetActive(false);
			Help_Drag1.SetActive(true);
			Help_Drag2.SetActive(true);
		}

		// Challenge ids 0, 9 and 11 hide the text, star and result badges; 11 also shows the
		// butterfly icon, and 9 also hides the progress counter.
		if (cachedLevel.Challenge == 0 || cachedLevel.Challenge == 9 || cachedLevel.Challenge == 11)
		{
			Challenge_Text.gameObject.SetActive(false);
			Challenge_Star.gameObject.SetActive(false);
			Challenge_Failed.gameObject.SetActive(false);
			Challenge_Complete.gameObject.SetActive(false);

			if (cachedLevel.Challenge == 11)
			{
				Challenge_Butterfly.enabled = true;
			}

			if (cachedLevel.Challenge == 9)
			{
				Challenge_Progress.gameObject.SetActive(false);
			}
		}
		else
		{
			if (cachedLevel.Challenge == 10)
			{
				Challenge_Text.gameObject.SetActive(false);
				Challenge_Crystal.enabled = true;
			}

			Challenge_Star.enabled = true;
			// Restores badges for a challenge already completed or failed before this HUD was
			// created.
			Challenge_Complete.enabled = CritterEscape.ChallengeCompleted;
			Challenge_Failed.enabled = CritterEscape.ChallengeFailed;
		}
	}

	void Start()
	{
		// Fades the overlay out over 2 s after a faded Show, otherwise over 0.1 s. Only after that
		// does a preview or OnReadyToBegin run, so gameplay controls stay locked during the fade.
		LeanTween.alpha(Overlay_Fade.gameObject, 0f, needsFade ? 2f : 0.1f)
			.setEase(LeanTweenType.easeInQuad)
			.setOnComplete(() =>
			{
				if (CritterEscape.Levels[Player.CurrentLevel].PreviewId > 0)
					PreviewMenu.Show(CritterEscape.Previews[CritterEscape.Levels[Player.CurrentLevel].PreviewId], () => { OnReadyToBegin(); });
				else if (Player.CurrentChapter == 0 && CritterEscape.CurrentPrologueLevel <= 3)
					PreviewMenu.Show(CritterEscape.Previews[20 + CritterEscape.CurrentPrologueLevel], () => { OnReadyToBegin(); });
				else
					OnReadyToBegin();
			});
	}

	void OnReadyToBegin()
	{
		if (Player.CurrentChapter == 0 && CritterEscape.CurrentPrologueLevel == 1) Tooltip.Show(1, null);

		if (Player.CurrentChapter > 0)
		{
			// Pointers are created for the enemies that exist at this moment.
			foreach (REUnit enemy in REUnit.FindAllUnitsOfType("Enemy")) AddEnemyPointer(enemy);
		}

		isReady = true;
	}

	void Update()
	{
		if (Player.ControlScheme == CritterEscape.ControlSchemes.DPad)
		{
			if (Input.GetMouseButtonDown(0) && dPadActive == false)
			{
				dPadActive = true;
				DPad_Base.gameObject.SetActive(true);
				DPad_Touch.gameObject.SetActive(true);

				DPad_Base.localPosition = mousePosition;
				DPad_Touch.localPosition = mousePosition;
			}

			if (Input.GetMouseButtonUp(0) && dPadActive == true)
			{
				dPadActive = false;
				DPad_Base.gameObject.SetActive(false);
				DPad_Touch.gameObject.SetActive(false);
			}

			if (dPadActive == true)
			{
				// Keeps the knob within 100 units of the base; with the base at (0,0) and the
				// pointer at (300,0), the knob sits at (100,0).
				DPad_Touch.localPosition = Vector3.ClampMagnitude(mousePosition - DPad_Base.localPosition, 100f) + DPad_Base.localPosition;
			}
		}

		// A failure takes precedence and hides the completed badge. The enabled checks make each
		// punch animation play once, on the first frame its state turns true.
		if (CritterEscape.ChallengeFailed)
		{
			if (Challenge_Failed.enabled == false)
			{
				Challenge_Failed.enabled = true;
				Challenge_Complete.enabled = false;

				LeanTween.punchScale(Challenge_Failed.gameObject, 0.75f, 1f);
			}
		}
		else if (CritterEscape.ChallengeCompleted && Challenge_Complete.enabled == false)
		{
			Challenge_Complete.enabled = true;

			LeanTween.punchScale(Challenge_Complete.gameObject, 0.75f, 1f);
		}

		if (CritterEscape.FoundCrystal && Challenge_Crystal.enabled == false)
		{
			Challenge_Crystal.enabled = true;

			LeanTween.punchScale(Challenge_Crystal.gameObject, 0.75f, 1f);
		}

		// The cached challenge id is cast to ChallengeTypes to pick which counters fill the
		// progress text.
		if (cachedChallenge != null && cachedLevel != null)
		{
			switch ((CritterEscape.ChallengeTypes)cachedChallenge.Id)
			{
				case CritterEscape.ChallengeTypes.Bonus:
					Challenge_Progress.text = string.Format("{0}/{1}", CritterEscape.BonusCrystalsCollected, CritterEscape.BonusCrystalsTotal);
					break;
				case CritterEscape.ChallengeTypes.Bully:
					Challenge_Progress.text = string.Format("{0}/{1}", CritterEscape.EnemiesDefeated, CritterEscape.TotalEnemies);
					break;
				case CritterEscape.ChallengeTypes.Butterflies:
					Challenge_Progress.text = string.Format("{0}", Player.Data.TotalButterfliesCollected);
					break;
				case CritterEscape.ChallengeTypes.Clever:
					Challenge_Progress.text = string.Format("{0}/{1}", CritterEscape.EnemiesDefeated, CritterEscape.TotalEnemies);
					break;
				case CritterEscape.ChallengeTypes.Greedy:
					Challenge_Progress.text = string.Format("{0}/{1}", CritterEscape.PickupsCollected, CritterEscape.TotalPickups);
					break;
				case CritterEscape.ChallengeTypes.Heroic:
					Challenge_Progress.text = string.Format("{0}/{1}", (CritterEscape.RescuedCritters - CritterEscape.LostCritters), CritterEscape.TrappedCritters);
					break;
				case CritterEscape.ChallengeTypes.Showoff:
					Challenge_Progress.text = string.Format("{0}/{1}", CritterEscape.TimesSeenByEnemies, CritterEscape.TotalEnemies);
					break;
				case CritterEscape.ChallengeTypes.Speedy:
					// Remaining seconds equal the challenge value minus the time elapsed since
					// start, with paused time added to the start. The end time freezes the clock
					// once the level ends. For example, value 45, start 10, paused 5 and now 30
					// give 45-(30-15)=30, shown as "0:30"; a result of 7 shows "0:07". Negative
					// results leave the last text unchanged.
					int countdown = Mathf.RoundToInt(cachedLevel.ChallengeValue - ((CritterEscape.TimeLevelEnded > 0f ? CritterEscape.TimeLevelEnded : Time.time) - (CritterEscape.TimeLevelStarted + CritterEscape.TimeLevelPaused)));
					if (countdown >= 0)
						Challenge_Progress.text = string.Format("0:{0}{1}", countdown >= 10 ? string.Empty : "0", countdown);
					break;
			}
		}

		if (CritterEscape.AlarmDuration > 0f)
		{
			// Alpha swings between 0.5 and 1.0 as the sine goes from -1 to 1; at counter 0 it is
			// 0.75.
			Overlay_Alarm.SetAlpha((1f + Mathf.Sin(alarmCounter * 5f)) * 0.25f + 0.5f);
			alarmCounter += Time.deltaTime;
		}
		else if (alarmCounter > 0f)
		{
			alarmCounter = 0f;
			Overlay_Alarm.SetAlpha(0f);
		}
	}

	void OnDestroy()
	{
		// Resets the time scale so that a destroy while paused does not leave the game slowed, and
		// unhooks the static events so they don't call into a destroyed HUD.
		Time.timeScale = 1f;

		CritterEscape.OnLevelCompleted -= CritterEscape_OnLevelCompleted;
		CritterEscape.OnLevelFailed -= CritterEscape_OnLevelFailed;
	}

	#endregion

	#region Helpers

	void AddEnemyPointer(REUnit enemy)
	{
		// Clones the hidden template under the same parent and position; the clone's
		// HUDEnemyPointer then tracks the given enemy.
		GameObject pointer = GameObject.Instantiate(Template_EnemyPointer);
		pointer.SetActive(true);

		Transform t = pointer.transform;
		t.SetParent(Template_EnemyPointer.transform.parent);
		t.localPosition = Template_EnemyPointer.transform.localPosition;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;

		pointer.GetComponent<HUDEnemyPointer>().Init(enemy);
	}

	#endregion

	#region Event Handlers

	void CritterEscape_OnLevelCompleted()
	{
		LeanTween.alpha(Overlay_Fade.gameObject, 1f, 1f);
	}

	void CritterEscape_OnLevelFailed()
	{
		LeanTween.alpha(Overlay_Fade.gameObject, 1f, 1f);
	}

	public void OnButtonTapped_Pause()
	{
		if (isReady == false) return;

		Panel_Play.SetActive(false);
		Panel_Pause.SetActive(true);
		Panel_Help.SetActive(false);

		// A near-zero time scale rather than zero; Unpause and the other exits put it back to 1.
		Time.timeScale = 0.001f;
		CritterEscape.GameplayActive = false;
	}

	public void OnButtonTapped_Unpause()
	{
		if (isReady == false) return;

		Panel_Play.SetActive(true);
		Panel_Pause.SetActive(false);
		Panel_Help.SetActive(false);

		Time.timeScale = 1f;
		CritterEscape.GameplayActive = true;
	}

	public void OnButtonTapped_Restart()
	{
		if (isReady == false) return;

		isReady = false;

		Time.timeScale = 1f;
		CritterEscape.GameplayActive = false;

		Panel_Play.SetActive(true);
		Panel_Pause.SetActive(false);
		Panel_Help.SetActive(false);

		// After a 0.5 s fade to black, the current level is reloaded and this HUD is destroyed.
		LeanTween.alpha(Overlay_Fade.gameObject, 1f, 0.5f).setOnComplete(() =>
		{
			CritterEscape.LoadLevel(Player.CurrentLevel);

			Destroy(gameObject);
		});
	}

	public void OnButtonTapped_Mute()
	{
		CritterEscape.ToggleSound();

		Pause_Muted.enabled = Player.Muted;
	}

	public void OnButtonTapped_Forfeit()
	{
		if (isReady == false) return;

		isReady = false;

		Time.timeScale = 1f;
		CritterEscape.GameplayActive = false;

		Panel_Play.SetActive(true);
		Panel_Pause.SetActive(false);
		Panel_Help.SetActive(false);

		LeanTween.alpha(Overlay_Fade.gameObject, 1f, 0.5f).setOnComplete(() =>
		{
			// Prologue levels up to 3 return to chapter select; the others return to level select.
			if (CritterEscape.CurrentPrologueLevel <= 3)
				UnityEngine.SceneManagement.SceneManager.LoadScene("UI_ChapterSelect");
			else
				UnityEngine.SceneManagement.SceneManager.LoadScene("UI_LevelSelect");
		});
	}

	public void OnButtonTapped_Help()
	{
		Panel_Play.SetActive(false);
		Panel_Pause.SetActive(false);
		Panel_Help.SetActive(true);
	}

	#endregion
}
