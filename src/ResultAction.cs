/*
 * Flashes the result sprite. It waits 0.05 s, plays the result sound, fades the alpha up to 0.8,
 * holds for 0.1 s, fades back to 0 and then hides the renderer again.
 */
using UnityEngine;
using System.Collections;

public class ResultAction : MonoBehaviour
{
    public GameSpriteProvider itsSpriteProvider;

    private SpriteRenderer itsRenderer;

    void Awake()
    {
        itsRenderer = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // Runs after every Awake, so the provider's sprites are already built.
        GetComponent<SpriteRenderer>().sprite = itsSpriteProvider.GetResult();
    }

    public void ShowResult()
    {
        StartCoroutine("ResultSequence");
    }

    IEnumerator ResultSequence()
    {
        yield return new WaitForSeconds(0.05f);

        float theAlpha = 0.0f;
        var theColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        AudioClipPlayer.PlayResult();

        itsRenderer.color = theColor;
        itsRenderer.enabled = true;

        while (theAlpha < 0.8f)
        {
            yield return null;
            // Alpha rises at 8 per second, so reaching 0.8 takes about 0.1 s. At 60 fps each frame
            // adds about 0.133, which hits the cap on the sixth frame.
            theAlpha += 8.0f * Time.deltaTime;
            // Clamps the overshoot so the peak is exactly 0.8 and the loop ends.
            if (0.8f < theAlpha)
            {
                theAlpha = 0.8f;
            }

            theColor.a = theAlpha;
            itsRenderer.color = theColor;
        }

        yield return new WaitForSeconds(0.1f);

        while (0.0f < theAlpha)
        {
            yield return null;
            theAlpha -= 8.0f * Time.deltaTime;
            if (theAlpha < 0.0f)
            {
                theAlpha = 0.0f;
            }

            theColor.a = theAlpha;
            itsRenderer.color = theColor;
        }

        itsRenderer.enabled = false;
    }
}
