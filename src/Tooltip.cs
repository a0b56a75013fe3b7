/*
 * Shows one tooltip at a time, chosen by number. Show stores the id and dismiss handler in static
 * fields and instantiates the prefab. The new object's OnAwake reads them, activates the matching
 * child and text and parks the panel off-screen, Start slides it in and enables taps, and OnTapped
 * slides it out, calls the handler and destroys it. Calling Show while one is open taps that one
 * from an update-loop callback and shows the new one once it is gone.
 */
using UnityEngine;
using System;
using System.Collections;

public class Tooltip : BaseMenu {
    public enum PreviewTypes
    {
        Challenge,
        Enemy,
        Item,
        Obstacle
    }

    public GameObject ContentPanel, Tooltip1, Tooltip2, Tooltip3, Tooltip4, Tooltip5, Tooltip6, Tooltip7, Tooltip8;
    private bool isReady, isDrawing;
    /// <summary>
    /// Static so the instance created in Show can read it in OnAwake.
    /// </summary>
    private static int cachedId;
    private static Action onDismissed;
    private static Tooltip instance;

    public static void Show(int id, Action onDismissedHandler = null)
    {
        // A destroyed tooltip compares equal to null under Unity's object equality. The callback
        // therefore taps and returns true while the old one remains; once it is gone, it calls
        // Show again and returns false.
        if(instance != null)
        {
            Norvelia.Core.Client.Utilities.ThreadedDelegate.ExecuteUpdateLoop(() => {
                if (instance != null)
                {
                    instance.OnTapped();
                    return true;
                } else
                {
                    Show(id, onDismissedHandler);
                    return false;
                }
            });
            return;
        }

        onDismissed = onDismissedHandler;

        cachedId = id;
        Instantiate(Resources.Load<GameObject>("UI/Tooltip"));
    }
    
    protected override void OnAwake()
    {
        instance = this;
        // The DPad scheme selects the drawing-control wording of the hints, as HUD's help does.
        isDrawing = Player.Data.ControlScheme == CritterEscape.ControlSchemes.DPad;

        Tooltip1.SetActive(cachedId == 1);
        Tooltip2.SetActive(cachedId == 2);
        Tooltip3.SetActive(cachedId == 3);
        Tooltip4.SetActive(cachedId == 4);
        Tooltip5.SetActive(cachedId == 5);
        Tooltip6.SetActive(cachedId == 6);
        Tooltip7.SetActive(cachedId == 7);
        Tooltip8.SetActive(cachedId == 8);
        var text = gameObject.GetComponentInChildren<LocalizedText>();
        var stringId = 0;

        // Ids outside 1 to 8 activate no child and leave the string id at 0.
        switch (cachedId)
        {
            case 1:
                stringId = isDrawing ? 177 : 156;
                break;
            case 2:
                stringId = isDrawing ? 76 : 143;
                break;
            case 3:
                stringId = isDrawing ? 144 : 155;
                break;
            case 4:
                stringId = isDrawing ? 83 : 152;
                break;
            case 5:
                stringId = 146;
                break;
            case 6:
                stringId = isDrawing ? 147 : 151;
                break;
            case 7:
                stringId = isDrawing ? 145 : 149;
                break;
            case 8:
                stringId = 150;
                break;
        }
        text.SetSource(stringId);

        ContentPanel.transform.localPosition = Vector3.right * 1200.0f;
    }

    IEnumerator Start()
    {        
        // Waits one frame before sliding in from the x = 1200 position set in OnAwake.
        yield return null;

        LeanTween.moveLocalX(ContentPanel.gameObject, 0.0f, 0.5f).setEase(LeanTweenType.easeOutBack);

        yield return new WaitForSeconds(0.5f);

        isReady = true;
    }

    IEnumerator Exit()
    {
        LeanTween.moveLocalX(ContentPanel.gameObject, 1200.0f, 0.5f).setEase(LeanTweenType.easeInBack);

        yield return new WaitForSeconds(0.5f);

        // The handler runs before the object is destroyed.
        if(onDismissed != null) onDismissed();

        GameObject.Destroy(gameObject);
        yield return 0;
    }

    public void OnTapped()
    {
        // Taps before the slide-in finishes, or after the first accepted tap, are ignored.
        if (!isReady) return;

        isReady = false;
        
        StartCoroutine(Exit());
    }
}
