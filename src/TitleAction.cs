/*
 * Puts the provider's title sprite on this object's renderer at start.
 */
using UnityEngine;

public class TitleAction : MonoBehaviour
{
    public GameSpriteProvider itsSpriteProvider;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = itsSpriteProvider.GetTitle();
    }
}
