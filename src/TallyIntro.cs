/*
 * Animates the character on the level results screen. PlayIntro picks a score clip and sound from
 * the star count, and its coroutine later settles into a matching idle and clears isEntering;
 * while isEntering or isExiting is set, Update skips swipe handling. SpinCritter turns horizontal
 * touch drags into a decaying speed that triggers spin clips, each followed by an annoyed pose and
 * the stored idle. SetCostume swaps the body material and the head gear.
 */
using UnityEngine;
using System.Collections;

public class TallyIntro : MonoBehaviour {
    private float LastPosition;
    /// <summary>
    /// Signed swipe speed; it decays each frame and triggers a spin once it reaches 30 in either
    /// direction.
    /// </summary>
    private float Acceleration;

    public GameObject Critter;
    public GameObject Helmet;
    public Renderer CritterRenderer;
    public Transform ModelContainer;
    public AudioSource Source;
    public AudioClip LevelComplete, ThreeStarsChime, LevelSelect, RetryLevel, NextLevel;

    private bool isEntering, isExiting, isSpinning;
    private string CurrentIdle;
    
    void Start()
    {
    }

    void Update()
    {
        if (isEntering || isExiting) return;
        
        SpinCritter();
    }

    //Play the intro!
    public void PlayIntro()
    {
        isEntering = true;

        SetCostume(Player.ActiveCostume);

        // Stars run from 1 to 3: one always, plus one each for the crystal and the challenge. The
        // crystal without the challenge gives 2, so a Score_Good_ clip plays.
        var stars = CritterEscape.FoundCrystal ? 1 : 0;
        stars += CritterEscape.ChallengeEarned ? 1 : 0;
        stars += 1;

        this.Critter.GetComponent<Animation>().Play(string.Format("Score_{0}_{1}", (stars == 3 ? "Awesome" : stars == 2 ? "Good" : "Bad"), Random.Range(1, 4)));
        Source.clip = LevelComplete;
        Source.Play();

        StartCoroutine(PlayIntro_routine(stars));
    }

    //Play the exit!
    public void PlayReload()
    {
        // Stops the intro and annoyed-pose coroutines so they cannot crossfade over the exit clip;
        // PlayNext and PlayMain do the same.
        StopAllCoroutines();

        isExiting = true;
        this.Critter.GetComponent<Animation>().CrossFade("retry", 0.5f);
        Source.clip = RetryLevel;
        Source.Play();
    }

    public void PlayNext()
    {
        StopAllCoroutines();

        isExiting = true;
        this.Critter.GetComponent<Animation>().CrossFade("continue", 0.3f);
        Source.clip = NextLevel;
        Source.Play();
    }

    public void PlayMain()
    {
        StopAllCoroutines();

        isExiting = true;
        this.Critter.GetComponent<Animation>().CrossFade("wave", 0.5f);
        Source.clip = LevelSelect;
        Source.Play();
    }

    //Swipe
    public void SpinCritter()
    {
        float swipeResistance = 0.0f;
        // Pointer x delta since the last frame, or 0 on the first sample; it is read every frame,
        // so LastPosition stays current even without a touch.
        if(LastPosition != 0.0f) swipeResistance = Input.mousePosition.x - LastPosition;
        LastPosition = Input.mousePosition.x;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // A delta in the speed's direction adds to it; any other delta, including 0,
                // replaces it.
                if(swipeResistance > 0 && Acceleration > 0 || swipeResistance < 0 && Acceleration < 0)
                    Acceleration += swipeResistance;
                else Acceleration = swipeResistance;
            }
        }

        if (Acceleration != 0)
        {
            // Example: moved frames with a delta of 12 give 11.4, then (11.4+12)×0.95≈22.2, then
            // (22.2+12)×0.95≈32.5, which passes 30 and spins right.
            Acceleration *= 0.95f;
            if (Acceleration >= 30.0f) SpinRight();
            if (Acceleration <= -30.0f) SpinLeft();
        }
    }

    public void SpinRight()
    {
        // Ignored while a spin and its annoyed pose are still running.
        if (isSpinning == true) return;
        this.Critter.GetComponent<Animation>().CrossFade("spin_right", 0.1f);
        StartCoroutine(PlayAnnoyedIdle());
    }

    public void SpinLeft()
    {
        if (isSpinning == true) return;
        this.Critter.GetComponent<Animation>().CrossFade("spin_left", 0.1f);
        StartCoroutine(PlayAnnoyedIdle());
    }

    IEnumerator PlayAnnoyedIdle()
    {
        isSpinning = true;
        yield return new WaitForSeconds(1.0f);

        // If an exit began during the wait, the idle is not restored and isSpinning stays true.
        if (isExiting == false)
        {
            this.Critter.GetComponent<Animation>().CrossFade("annoyed", 1.0f);
            yield return new WaitForSeconds(2.0f);

            this.Critter.GetComponent<Animation>().CrossFade(CurrentIdle, 0.3f);
            isSpinning = false;
        }
    }

    IEnumerator PlayIntro_routine(int stars)
    {
        // Replays a clip of the same grade with a fresh index. The wait is 3 s for Bad, 3 s for
        // Good clip 2 and 2 s otherwise, and Awesome also plays the chime.
        switch (stars)
        {
            case 1:
            default:
                this.Critter.GetComponent<Animation>().Play(string.Format("Score_Bad_{0}", Random.Range(1,4)));
                yield return new WaitForSeconds(3.0f);
                CurrentIdle = "idle_bad_1";
                this.Critter.GetComponent<Animation>().CrossFade(CurrentIdle, 0.2f);
            break;
            case 2:
                var animId = Random.Range(1, 4);
                this.Critter.GetComponent<Animation>().Play(string.Format("Score_Good_{0}", animId));
                yield return new WaitForSeconds(animId == 2 ? 3.0f : 2.0f);
                CurrentIdle = "idle_good_1";
                this.Critter.GetComponent<Animation>().CrossFade(CurrentIdle, 0.2f);
            break;
            case 3:
                this.Critter.GetComponent<Animation>().Play(string.Format("Score_Awesome_{0}", Random.Range(1, 4)));
                yield return new WaitForSeconds(2.0f);
                Source.clip = ThreeStarsChime;
                Source.Play();
                CurrentIdle = "idle_awesome_1";
                this.Critter.GetComponent<Animation>().CrossFade(CurrentIdle, 0.2f);
            break;
        }

        // Enables swipe handling; an exit that stops this coroutine early leaves isEntering set.
        isEntering = false;
    }
    
    //set Costume
    public void SetCostume(int id)
    {
        // Only costumes 5 and 9 change the body material; other ids keep the current one.
        switch (id)
        {
            case 5:
                CritterRenderer.material = Resources.Load("Costumes/Materials/tally_5_critter") as Material;
                break;
            case 9:
                CritterRenderer.material = Resources.Load("Costumes/Materials/tally_9") as Material;
                break;

        }

        if (Helmet != null)
        {
            // The copy takes the old helmet's position, rotation, parent and name, and Helmet then
            // refers to it, so a later call replaces it in turn.
            GameObject newHeadGear = Instantiate(Resources.Load<GameObject>(string.Format("Costumes/Prefabs/tally_{0}", id)));
            if (newHeadGear != null) {
                newHeadGear.transform.position = Helmet.transform.position;
                newHeadGear.transform.rotation = Helmet.transform.rotation;
                newHeadGear.transform.parent = Helmet.transform.parent;
                newHeadGear.name = Helmet.name;

                //trash old headgear
                Destroy(Helmet.gameObject);

                Helmet = newHeadGear;
            }
        }
    }
}
