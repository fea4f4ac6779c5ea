/*
 * Holds prefab lists for allies, melee enemies and ranged enemies. Allies are found by position or
 * by the characterId on their Character component. An enemy is picked at random among those whose
 * appearsInLevel is at or below the game manager's current level.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDatabase : MonoBehaviour
{
    public List<GameObject> friendsPrefabsList;

    public List<GameObject> meleeEnemiesPrefabsList;

    public List<GameObject> rangeEnemiesPrefabsList;

    public GameObject GetCharacterByIndex(int index)
    {
        return friendsPrefabsList[index];
    }

    public GameObject GetFriendById(int id)
    {
        foreach (GameObject friendCharacter in friendsPrefabsList)
        {
            // Every prefab in the list needs a Character component; the first one with a matching
            // id is returned.
            if (friendCharacter.GetComponent<Character>().characterId == id)
                {
                    return friendCharacter;
                }
            
        }

        Debug.Log("No hay personaje con ese id");

        return null;
    }

    public GameObject GetRandomMeleeEnemyByLevel()
    {
        // When no enemy qualifies for the current level, the filtered list is empty and the
        // indexer below throws.
        List<GameObject> filteredEnemies = meleeEnemiesPrefabsList.FindAll(t => t.GetComponent<Character>().appearsInLevel <= Managers.gameManager.currentLevel);
        return filteredEnemies[Random.Range(0, filteredEnemies.Count)];
    }

    public GameObject GetRandomRangeEnemyByLevel()
    {
        List<GameObject> filteredEnemies = rangeEnemiesPrefabsList.FindAll(t => t.GetComponent<Character>().appearsInLevel <= Managers.gameManager.currentLevel);
        return filteredEnemies[Random.Range(0, filteredEnemies.Count)];
    }

}
