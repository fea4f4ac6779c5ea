/*
 * Holds a character's identity, portrait sprites and line position, and classifies it as friend or
 * enemy from characterType.
 */
using UnityEngine;

public class Character : MonoBehaviour {

    public enum CharacterType
    {
        Friends,
        Explorer,
        Military,
        Agent,
        Professor,
        Mystic,
        Robot,
        Paramedic,
        Enemies
    }

    public int characterId;
    public string characterName;
    public CharacterType characterType;
    public string description;
    public bool isLeader;
    public Sprite portraitImg, attackImg;

    [Range(1, 40)]
    public int appearsInLevel;

    public int actualPosition;

    /// <summary>
    /// Every type except Enemies, including Friends itself, counts as friendly.
    /// </summary>
    public bool isFriend()
    {
        return (characterType != CharacterType.Enemies);
    }
}
