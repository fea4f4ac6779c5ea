/*
 * Publishes each database component in the scene through a static field, so that other code can
 * reach it as DataBases.itemDatabase and so on.
 */
using UnityEngine;

public class DataBases : MonoBehaviour
{
    public static CharacterDatabase characterDatabase;
    public static ItemDatabase itemDatabase;
    public static EffectDatabase effectDatabase;
    public static BackgroundDatabase backgroundDatabase;
    public static ColorDatabase colorDatabase;

    void Awake()
    {
        // Set in Awake so the fields exist before any Start runs. Item's constructor needs
        // itemDatabase. A missing component leaves its field null.
        itemDatabase = FindObjectOfType<ItemDatabase>();
        characterDatabase = FindObjectOfType<CharacterDatabase>();
        effectDatabase= FindObjectOfType<EffectDatabase>();
        backgroundDatabase = FindObjectOfType<BackgroundDatabase>();
        colorDatabase = FindObjectOfType<ColorDatabase>();
    }
}
