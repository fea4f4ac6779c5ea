/*
 * Spawns four enemies as children of this object at fixed offsets, keeps them in enemyCharacters,
 * and repacks their slots as they are killed. The first level uses fixed prefabs for slots 0 to 2.
 * Later levels choose at random, with slot 0 melee at chance leaderProbability. Other code finds
 * enemies by index, slot or at random, and the selection marker is parented to an enemy so it
 * follows that enemy.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class EnemiesManager : MonoBehaviour
{
    [Range(0, 1)]
    public float enemiesLevelFactor;
    [Range(0, 1)]
    public float leaderProbability = 0.5f;
    [Range(0, 1)]
    public float hardProbability = 0.25f;
    [Range(1, 2)]
    public float lowHealthFactor;
    [Range(1, 2)]
    public float highHealthFactor;

    public List<Vector3> enemyPositionsOffset;
    public List<GameObject> enemyCharacters;
    public GameObject enemySelectedImg;

    public void InstantiateFirstLevelEnemies()
    {
        // Four slots, so enemyPositionsOffset needs at least four entries.
        for(int i = 0; i < 4; i++)
        {
            GameObject enemyPrefab;

            if(i == 0)
            {
                enemyPrefab = DataBases.characterDatabase.meleeEnemiesPrefabsList[0];
            }
            else if(i == 1)
            {
                enemyPrefab = DataBases.characterDatabase.rangeEnemiesPrefabsList[0];
            }
            else if (i == 2)
            {
                enemyPrefab = DataBases.characterDatabase.rangeEnemiesPrefabsList[1];
            }
            else
            {
                // Only the fourth slot is random on the first level.
                enemyPrefab = DataBases.characterDatabase.GetRandomRangeEnemyByLevel();
            }

            GameObject enemyCharacter = Instantiate(enemyPrefab, transform.position + enemyPositionsOffset[i], enemyPrefab.transform.rotation) as GameObject;
            enemyCharacters.Add(enemyCharacter);
            enemyCharacter.transform.SetParent(transform);
            // Stats are set on the new instance, and actualPosition matches the slot offset just
            // used.
            enemyCharacter.GetComponent<CharacterStats>().SetAttributesByLevel();
            enemyCharacter.GetComponent<Character>().actualPosition = i;
            enemyCharacter.GetComponent<ColorModifier>().SetColor(DataBases.colorDatabase.GetIluminationColor());
        }
    }

    public void InstantiateEnemies()
    {
        // Appends to enemyCharacters. NoEnemies reports true only once every entry has been
        // removed through KillEnemy.
        for (int i = 0; i < 4; i ++) {
            GameObject enemyPrefab;
            if (i == 0)
            {
                // Random.value lies in [0,1], so at 0.5 the leader slot is melee about half the
                // time and ranged otherwise.
                enemyPrefab = (UnityEngine.Random.value < leaderProbability) ? DataBases.characterDatabase.GetRandomMeleeEnemyByLevel() : DataBases.characterDatabase.GetRandomRangeEnemyByLevel();
            }
            else
            {
                enemyPrefab = DataBases.characterDatabase.GetRandomRangeEnemyByLevel();
            }

            GameObject enemyCharacter = Instantiate(enemyPrefab, transform.position + enemyPositionsOffset[i], enemyPrefab.transform.rotation) as GameObject;
            enemyCharacters.Add(enemyCharacter);
            enemyCharacter.transform.SetParent(transform);
            enemyCharacter.GetComponent<CharacterStats>().SetAttributesByLevel();
            enemyCharacter.GetComponent<Character>().actualPosition = i;
            enemyCharacter.GetComponent<ColorModifier>().SetColor(DataBases.colorDatabase.GetIluminationColor());
        }
    }

    public Sprite GetPortraitImage(int index)
    {
        return enemyCharacters[index].GetComponent<Character>().portraitImg;
    }

    public void KillEnemy(GameObject enemy)
    {
        // If the marker is a child of the dying enemy, it is moved back under this object first so
        // that Destroy does not take it with the enemy's children.
        if (enemySelectedImg.transform.parent.gameObject == enemy) HideSelectedImg();
        enemyCharacters.Remove(enemy);
        Destroy(enemy);
        // Repacks the active enemies into slots 0 upward in list order. Killing slot 1 of four
        // moves the old slot 2 to 1 and slot 3 to 2. Inactive enemies keep their old position and
        // take no slot.
        int i = 0;
        foreach (GameObject e in enemyCharacters)
        {
            if(e.activeInHierarchy)
            {
                e.GetComponent<Character>().actualPosition = i;
                e.transform.position = transform.position + enemyPositionsOffset[i];
                i++;
            }
        }
    }

    public GameObject GetRandomEnemy()
    {
        // Chooses uniformly among enemies whose isDead is false, because the integer Random.Range
        // excludes its upper bound. Returns null when none are left.
        List<GameObject> enemies = enemyCharacters.FindAll(t => !t.GetComponent<CharacterStats>().isDead);
        return enemies.Count > 0 ? enemies[UnityEngine.Random.Range(0, enemies.Count)]:null;
    }

    public GameObject GetEnemyInPosition(int pos)
    {
        // Returns null when no active enemy holds that slot.
        return enemyCharacters.FirstOrDefault(character => character.activeInHierarchy && character.GetComponent<Character>().actualPosition == pos);
    }

    public void FreeEnemiesFromFriend(GameObject friend)
    {
        foreach (GameObject enemy in enemyCharacters)
        {
            // Enemies aiming at this friend drop the target and ask their EnemyIA for a new one.
            if (enemy.GetComponent<CharacterInAction>().characterTarget == friend)
            {
                enemy.GetComponent<CharacterInAction>().setCharacterTarget(null);
                enemy.GetComponent<EnemyIA>().GetTarget();
            }
        }
    }

    public bool NoEnemies()
    {
        return enemyCharacters.Count == 0;
    }

    public void PutSelectedImg(GameObject enemy)
    {
        // Placed 10 units along z from the enemy and parented so it moves with it.
        enemySelectedImg.transform.position = enemy.transform.position + Vector3.forward * 10;
        enemySelectedImg.transform.SetParent(enemy.transform);
        enemySelectedImg.SetActive(true);
    }

    public void HideSelectedImg()
    {
        enemySelectedImg.SetActive(false);
        // Reparenting back here keeps the marker alive when its last enemy is destroyed.
        enemySelectedImg.transform.SetParent(transform);
    }

    public void StartEnemiesIA()
    {
        foreach (GameObject enemy in enemyCharacters)
        {
            enemy.GetComponent<EnemyIA>().StartIA();
        }
    }
}
