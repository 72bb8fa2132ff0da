/*
 * Shows a spinning guide marker. A status of −1 or any negative value hides it. Statuses 0 to 7
 * pick one of four quadrant positions (status % 4) and a spin direction (status / 4). Update spins
 * it at 90° per second whenever the status is non-negative.
 */
using UnityEngine;

public class SolverGuideMotor : MonoBehaviour
{
    private Transform itsTransform;
    private SpriteRenderer itsRenderer;
    /// <summary>
    /// Quadrant centres in order: top-left, top-right, bottom-left, bottom-right, all at z −0.5.
    /// </summary>
    private readonly Vector3[] itsPositionTable = new Vector3[] {
        new Vector3(-0.5f,  0.5f, -0.5f),
        new Vector3( 0.5f,  0.5f, -0.5f),
        new Vector3(-0.5f, -0.5f, -0.5f),
        new Vector3( 0.5f, -0.5f, -0.5f)
    };
    /// <summary>
    /// Spin rates in degrees per second: counterclockwise for statuses 0–3 and clockwise for 4–7.
    /// </summary>
    private readonly Vector3[] itsRotationTable = new Vector3[] {
        new Vector3(0.0f, 0.0f,  90.0f),
        new Vector3(0.0f, 0.0f, -90.0f)
    };
    private int itsStatus= -1;
    private Vector3 itsRotation;

    void Awake()
    {
        itsTransform = transform;
        itsRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (0 <= itsStatus)
        {
            itsTransform.Rotate(itsRotation * Time.deltaTime);
        }
    }

    public void SetUp(Sprite theSprite)
    {
        GetComponent<SpriteRenderer>().sprite = theSprite;
        transform.position = new Vector3(0.0f, 0.0f, -0.5f);
    }

    public void SetStatus(int theStatus)
    {
        // Repeating the current status does nothing, so the marker is not moved back to its base
        // position mid-spin.
        if (theStatus != itsStatus)
        {
            if (0 <= theStatus)
            {
                if (itsStatus < 0)
                {
                    itsRenderer.enabled = true;
                }
                // For example, status 6 gives position index 2 (bottom-left) and rotation index 1
                // (clockwise). A status of 8 or more throws.
                itsTransform.position = itsPositionTable[theStatus % 4];
                itsRotation = itsRotationTable[theStatus / 4];
            }
            else
            {
                itsRenderer.enabled = false;
            }
            itsStatus = theStatus;
        }
    }
}
