/*
 * Places one tile on a 3×3 grid and animates it. A cell index of 0 to 8 maps to local x = index %
 * 3 − 1 and y = 1 − index / 3. Each rotation step is a −90° (clockwise) quarter turn. SetUp starts
 * the tile in the cell equal to its id, and MovePosition snaps it and stores the new cell and
 * rotation. MoveAnimation only tweens the transform and leaves the stored cell and rotation
 * unchanged. RefBusy is true from the start of a tween until its coroutine finishes.
 */
using UnityEngine;
using System.Collections;

public class GameTileMotor : MonoBehaviour
{
    private Transform itsTransform;
    private Transform itsFrameTransform;

    private int itsTileId;
    private int itsPosition;
    private int itsRotation;

    // 本体移動用のデータ
    private float itsTargetPosX;
    private float itsTargetPosY;
    private float itsTargetAngle;
    private float itsTurnDelay;

    // 動作中か否か
    private bool isBusy;


    void Awake()
    {
        itsTransform = transform;
        // The child frame is reset to an unrotated orientation in SetPosition, so it stays upright
        // while the body turns.
        itsFrameTransform = itsTransform.Find("TileFrame");
    }

    public void SetUp(int theId)
    {
        itsTileId = theId;
        itsPosition = itsTileId;
        itsRotation = 0;
        SetPosition();
    }

    public void MoveAnimation(int thePosition, int theRotation, float theDelay)
    {
        if (thePosition == itsPosition && theRotation == itsRotation)
        {
            return;
        }

        isBusy = true;

        // Integer division picks the row. For example, position 5 gives x = 2 − 1 = 1 and y = 1 −
        // 1 = 0, the middle-right cell.
        itsTargetPosX = (thePosition % 3) - 1;
        itsTargetPosY = 1 - (thePosition / 3);
        itsTargetAngle = -90.0f * theRotation;
        itsTurnDelay = theDelay;

        StartCoroutine("MoveSequence");
    }

    IEnumerator MoveSequence()
    {
        float thePosX;
        float thePosY;
        float theAngle;

        float theStartTime = Time.time;
        float theTime = 0.0f;

        float theStartAngle = itsTransform.localEulerAngles.z;
        float theStartPosX = itsTransform.position.x;
        float theStartPosY = itsTransform.position.y;

        // タイルの表示優先度
        itsTransform.Translate((-0.2f + itsTileId * 0.02f) * Vector3.forward);

        // Waits one frame before the first sample. With a delay of zero or less, the loop body
        // never runs and only the depth shift is applied.
        yield return null;
        theTime = Time.time - theStartTime;

        while (theTime < itsTurnDelay)
        {
            thePosX = Mathf.Lerp(theStartPosX, itsTargetPosX, theTime / itsTurnDelay);
            thePosY = Mathf.Lerp(theStartPosY, itsTargetPosY, theTime / itsTurnDelay);
            // LerpAngle takes the shorter way around. A start of 270 (a −90° tile reads back as
            // 270) toward −180 turns through 180 rather than back through 0.
            theAngle = Mathf.LerpAngle(theStartAngle, itsTargetAngle, theTime / itsTurnDelay);

            itsTransform.localPosition = new Vector3(thePosX, thePosY, itsTransform.position.z);
            itsTransform.localEulerAngles = new Vector3(0.0f, 0.0f, theAngle);

            yield return null;
            theTime = Time.time - theStartTime;
        }

        isBusy = false;
    }

    public void MovePosition(int thePosition, int theRotation)
    {
        if (itsPosition == thePosition && itsRotation == theRotation)
        {
            return;
        }

        itsPosition = thePosition;
        itsRotation = theRotation;
        SetPosition();
    }

    private void SetPosition()
    {
        itsTransform.localPosition = new Vector3(itsPosition % 3 - 1, 1 - itsPosition / 3, 0.0f);
        itsTransform.localEulerAngles = new Vector3(0.0f, 0.0f, -90.0f * itsRotation);
        // Cancels the body's rotation for the frame child.
        itsFrameTransform.rotation = Quaternion.identity;
    }

    public bool RefBusy()
    {
        return isBusy;
    }
}
