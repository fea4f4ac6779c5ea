/*
 * Picks a random front, middle and back sprite for a game level. GetBackgroundCombinationByLevel
 * scans backgroundGroups for the last group whose level is at or below the requested one. That
 * group then draws one sprite from each of its three lists into a new BackgroundCombination.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundDatabase : MonoBehaviour
{
    public List<BackGroundGroup> backgroundGroups;

    public BackgroundCombination GetBackgroundCombinationByLevel(int level)
    {
        // Starts from group 0, so a level below every group's level still gets the first group; an
        // empty list throws here.
        BackGroundGroup currentGroup = backgroundGroups[0];

        //Busco el nivel anterior o igual
        for (int i = 0; i < backgroundGroups.Count; i++)
        {
            if (backgroundGroups[i].level <= level)
            {
                currentGroup = backgroundGroups[i];
            }
            else
            {
                // The scan assumes groups are in ascending level order and stops at the first one
                // above the level. With groups at 1, 11 and 21, level 15 returns the group at 11.
                break;
            }
        }

        return currentGroup.GetBackgroundCombination();
    }
}

[System.Serializable]
public class BackGroundGroup
{
    public string zoneName;
    public int level;
    public List<Sprite> frontBgList;
    public List<Sprite> middleBgList;
    public List<Sprite> backBgList;

    public BackGroundGroup()
    {
        frontBgList = new List<Sprite>();
        middleBgList = new List<Sprite>();
        backBgList = new List<Sprite>();
    }

    public BackgroundCombination GetBackgroundCombination()
    {
        // Integer Random.Range excludes the max, so each index is 0 to Count-1; an empty sprite
        // list makes the indexer throw.
        return new BackgroundCombination
        {
            frontBg = frontBgList[Random.Range(0, frontBgList.Count)],
            middleBg = middleBgList[Random.Range(0, middleBgList.Count)],
            backBg = backBgList[Random.Range(0, backBgList.Count)]
        };
    }
}

public class BackgroundCombination
{
    public Sprite frontBg;
    public Sprite middleBg;
    public Sprite backBg;
}
