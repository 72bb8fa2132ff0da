/*
 * Cuts one shared texture into the game's sprites when the object wakes and hands them out through
 * getters, building each sprite once and returning the same instance on every call. Other
 * components read them from Start, which Unity runs after Awake, so the sprites already exist by
 * then.
 */
using UnityEngine;

public class GameSpriteProvider : MonoBehaviour
{
    public Texture2D itsTexture;

    private Sprite[] itsTileNumber = new Sprite[9];
    private Sprite itsTileFrame;
    private Sprite itsTurnButton;
    private Sprite itsTitle;
    private Sprite itsResult;
    private Sprite itsSolverGuide;

    void Awake()
    {
        Rect theRect;
        int theX, theY;

        // タイル数字スプライトの生成
        var thePivot = new Vector2(0.5f, 0.5f);
        // The nine number tiles sit in 256-pixel cells with a 16-pixel inset. Rect origins count
        // from the texture's bottom, so theY runs 3 down to 1 and index 0 lands in the top row.
        // For example, i = 4 gives theX 1 and theY 2, so the rect is (272, 528, 224, 224).
        for (int i = 0; i < 9; i++)
        {
            theX = i % 3;
            theY = 3 - (i / 3);
            theRect = new Rect(theX * 256.0f + 16.0f, theY * 256.0f + 16.0f, 224.0f, 224.0f);
            itsTileNumber[i] = Sprite.Create(itsTexture, theRect, thePivot, 240.0f);
        }

        // タイルフレームスプライトの生成
        itsTileFrame = Sprite.Create(itsTexture, new Rect(776.0f, 776.0f, 240.0f, 240.0f), thePivot, 240.0f);

        // ターンボタンスプライトの生成
        itsTurnButton = Sprite.Create(itsTexture, new Rect(824.0f, 568.0f, 144.0f, 144.0f), thePivot, 240.0f);

        // タイトルスプライトの生成
        itsTitle = Sprite.Create(itsTexture, new Rect(0.0f, 0.0f, 512.0f, 128.0f), thePivot, 240.0f);

        // 終了通知スプライトの生成
        itsResult = Sprite.Create(itsTexture, new Rect(776.0f, 264.0f, 240.0f, 240.0f), thePivot, 120.0f);

        // ソルバスライムスプライトの生成
        itsSolverGuide = Sprite.Create(itsTexture, new Rect(770.0f, 2.0f, 60.0f, 60.0f), thePivot, 240.0f);
    }

    /// <summary>
    /// theIndex must be 0 to 8; anything else throws from the array access.
    /// </summary>
    public Sprite GetTileNumber(int theIndex)
    {
        return itsTileNumber[theIndex];
    }

    public Sprite GetTileFrame()
    {
        return itsTileFrame;
    }

    public Sprite GetTurnButton()
    {
        return itsTurnButton;
    }

    public Sprite GetTitle()
    {
        return itsTitle;
    }

    /// <summary>
    /// This sprite was built at 120 pixels per unit rather than 240, so its 240 pixels span two
    /// units instead of one.
    /// </summary>
    public Sprite GetResult()
    {
        return itsResult;
    }

    public Sprite GetSolverGuide()
    {
        return itsSolverGuide;
    }
}
