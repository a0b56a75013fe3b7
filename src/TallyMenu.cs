/*
 * Runs the level results screen. OnAwake fills the chapter, level, star and result texts and hides
 * the layout: it offsets the title, star row and panel, makes the stars, checks and result
 * transparent and shrinks the buttons to zero. The Start coroutine starts the character intro,
 * tweens each element back by the same offsets and reveals one check and one star per met
 * condition, then sets isReady. The three button handlers act only when isReady is set, clear it
 * so a single tap counts, play the character's exit and switch scene or level after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class TallyMenu : BaseMenu {
    public TallyIntro Intro;
    public Transform Panel_Main, StarLayout, TitleGroup, Button_Back, Button_Replay, Button_Next;
    public Image Image_Star1, Image_Star2, Image_Star3;
    public Image Image_Check1, Image_Check2, Image_Check3;
    public LocalizedText Text_Chapter, Text_Result;
    public Text Text_Level, Text_Stars;

    private bool isReady;

    /// <summary>
    /// Each offset tweened here undoes one applied in OnAwake (title −300 against +300, panel −1000
    /// against +1000, star row +200 against −200), so both sides must be changed together.
    /// </summary>
    IEnumerator Start()
    {
        Intro.PlayIntro();

        LeanTween.moveLocalY(TitleGroup.gameObject, TitleGroup.transform.localPosition.y - 300.0f, 0.5f).setEase(LeanTweenType.easeOutBack);
        
        yield return new WaitForSeconds(0.15f);
        
        LeanTween.moveLocalX(Panel_Main.gameObject, Panel_Main.localPosition.x - 1000.0f, 0.5f).setEase(LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(0.5f);

        //Awesome condition
        var awesome = 0;

        // awesome counts the met conditions, each revealing its check; escaping with the crystal
        // but not the challenge gives 2, so stars 1 and 2 appear.
        if (CritterEscape.LevelEscaped)
        {
            awesome++;
            LeanTween.alpha(Image_Check1.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Check1.gameObject, Vector3.one, 1.0f).setFrom(Vector3.zero).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.25f);
        }

        if (CritterEscape.FoundCrystal)
        {
            awesome++;
            LeanTween.alpha(Image_Check2.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Check2.gameObject, Vector3.one, 1.0f).setFrom(Vector3.zero).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.25f);
        }

        if(CritterEscape.ChallengeEarned)
        {
            awesome++; 
            LeanTween.alpha(Image_Check3.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Check3.gameObject, Vector3.one, 1.0f).setFrom(Vector3.zero).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.25f);
        }
        
        //Since escape is mandatory
        if(awesome >= 1)
        {
            LeanTween.alpha(Image_Star1.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Star1.gameObject, Vector3.one, 0.5f).setFrom(Vector3.one * 5.0f).setEase(LeanTweenType.easeOutBounce);
            yield return new WaitForSeconds(0.15f);
        }

        if (awesome >= 2)
        {
            LeanTween.alpha(Image_Star2.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Star2.gameObject, Vector3.one, 0.5f).setFrom(Vector3.one * 5.0f).setEase(LeanTweenType.easeOutBounce);
            yield return new WaitForSeconds(0.15f);
        }

        if (awesome >= 3)
        {
            LeanTween.alpha(Image_Star3.gameObject, 1.0f, 0.1f);
            LeanTween.scale(Image_Star3.gameObject, Vector3.one, 0.5f).setFrom(Vector3.one * 5.0f).setEase(LeanTweenType.easeOutBounce);
            yield return new WaitForSeconds(0.15f);
        }

        LeanTween.alpha(Text_Result.gameObject, 1.0f, 0.5f);
        LeanTween.scale(Text_Result.gameObject, Vector3.one, 1.0f).setFrom(Vector3.one * 5.0f).setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(0.25f);

        LeanTween.moveLocalY(StarLayout.gameObject, StarLayout.transform.localPosition.y + 200.0f, 0.5f).setEase(LeanTweenType.easeOutBack);

        LeanTween.alpha(Button_Back.gameObject, 1.0f, 0.15f);
        LeanTween.scale(Button_Back.gameObject, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(0.15f);

        LeanTween.alpha(Button_Replay.gameObject, 1.0f, 0.15f);
        LeanTween.scale(Button_Replay.gameObject, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutElastic);

        // Button_Next was activated in OnAwake only for a positive Player.NextLevel; otherwise its
        // pause and reveal are skipped.
        if (Button_Next.gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.15f);
            LeanTween.alpha(Button_Next.gameObject, 1.0f, 0.15f);
            LeanTween.scale(Button_Next.gameObject, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutElastic);
        }

        yield return new WaitForSeconds(0.5f);

        // Taps on any button are ignored until the whole reveal has finished.
        isReady = true;
    }

    protected override void OnAwake()
    {
        // The current level's data supplies the chapter name, the level index and the chapter's
        // collected and available star counts, shown as e.g. "7 / 30".
        var level = CritterEscape.GetLevelData(Player.CurrentLevel);
        var chapter = CritterEscape.GetChapterData(level.ChapterId);

        Text_Chapter.SetSource(chapter.Name);
        Text_Level.text = level.Index.ToString();
        Text_Stars.text = string.Format("{0} / {1}", Player.StarsCollectedForChapter(chapter.Id), Player.StarsAvailableForChapter(chapter.Id));

        // Picks the result text from the same three conditions as the checks; a sum of 0 leaves the
        // text unchanged.
        switch ((CritterEscape.LevelEscaped ? 1 : 0) + (CritterEscape.FoundCrystal ? 1 : 0) + (CritterEscape.ChallengeEarned ? 1 : 0))
        {
            case 1:
                Text_Result.SetSource(68);
                break;
            case 2:
                Text_Result.SetSource(69);
                break;
            case 3:
                Text_Result.SetSource(67);
                break;
                
        }

        // Next appears only when Player.NextLevel is positive; the coroutine checks this active
        // state before revealing the button.
        Button_Next.gameObject.SetActive(Player.NextLevel > 0);

        TitleGroup.transform.localPosition += (Vector3.up * 300.0f);
        StarLayout.localPosition += (Vector3.up * -200.0f);
        Panel_Main.localPosition += (Vector3.right * 1000.0f);

        // Hidden elements start transparent and fade in through LeanTween.alpha in Start.
        Text_Result.text.SetAlpha(0.0f, false);
        Image_Star1.SetAlpha(0.0f, false);
        Image_Star2.SetAlpha(0.0f, false);
        Image_Star3.SetAlpha(0.0f, false);
        Image_Check1.SetAlpha(0.0f, false);
        Image_Check2.SetAlpha(0.0f, false);
        Image_Check3.SetAlpha(0.0f, false);

        // Zero scale hides the buttons until Start scales them to one.
        Button_Back.localScale = Vector3.zero;
        Button_Replay.localScale = Vector3.zero;
        Button_Next.localScale = Vector3.zero;
    }

    public void OnButtonTapped_Back()
    {
        if (!isReady) return;

        // Cleared before the delay, so further taps on any button are ignored while the exit
        // plays.
        isReady = false;
        Intro.PlayMain();

        // After 1.8 s, while the wave clip and the level-select sound play, the theme is reset and
        // the level-select scene loads.
        Norvelia.Core.Client.Utilities.ThreadedDelegate.ExecuteDelayed(1.8f, () =>
        {
            CritterEscape.SetThemeToMain();
            SceneManager.LoadScene("UI_LevelSelect");
        });
    }

    public void OnButtonTapped_Replay()
    {
        if (!isReady) return;

        isReady = false;
        Intro.PlayReload();

        // Reloads the current level after 1.65 s and then destroys this menu object, whereas Back
        // loads a whole scene.
        Norvelia.Core.Client.Utilities.ThreadedDelegate.ExecuteDelayed(1.65f, () =>
        {
            CritterEscape.LoadLevel(Player.CurrentLevel);
            GameObject.Destroy(gameObject);
        });
    }

    public void OnButtonTapped_Next()
    {
        if (!isReady) return;

        isReady = false;
        Intro.PlayNext();

        // Loads Player.NextLevel after 1.1 s; the button is active only when that value is
        // positive.
        Norvelia.Core.Client.Utilities.ThreadedDelegate.ExecuteDelayed(1.1f, () =>
        {
            CritterEscape.LoadLevel(Player.NextLevel);
            GameObject.Destroy(gameObject);
        });
    }
}
