/*
 * Runs a four-page help panel. Each page's text is read from its TextAsset on first visit and
 * cached. The button for the current page is disabled, and the sample image shows only on page 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpAction : MonoBehaviour
{
    public TextAsset[] itsHelpText = new TextAsset[4];
    public UiButtonSwitcher[] itsPageButton = new UiButtonSwitcher[4];
    public Text itsTextField;
    public Image itsHelpSample;

    private string[] itsHelpString = new string[4];
    private int itsCurrentPage = -1;

    private bool isActive;

    public void OpenHelp()
    {
        // Only the first opening forces page 0; later openings reopen on the last page shown.
        if (itsCurrentPage < 0)
        {
            PageMove(0);
        }

        isActive = true;
        gameObject.SetActive(true);
    }

    public void CloseHelp()
    {
        gameObject.SetActive(false);
        isActive = false;
    }

    public void PageMove(int thePage)
    {
        if (itsHelpString[thePage] == null)
        {
            itsHelpString[thePage] = itsHelpText[thePage].text;
        }

        itsTextField.text = itsHelpString[thePage];
        itsHelpSample.enabled = thePage == 0;

        // Assumes exactly four page buttons and pages; thePage above 3 throws at the cache lookup.
        for (int i = 0; i < 4; i++)
        {
            itsPageButton[i].SetInteractable(i != thePage);
        }

        itsCurrentPage = thePage;
    }

    /// <summary>
    /// Reports whether the panel is open.
    /// </summary>
    public bool RefBusy()
    {
        return isActive;
    }
}
