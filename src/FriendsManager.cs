/*
 * Spawns the player's party as children of this object, leader first and then escorts from the
 * selection manager, and keeps their positions, walking and battle state in step. Walking moves
 * this whole object right in FixedUpdate while _friendsInMovement is true. MoveFriends and
 * RestoreFriends start coroutines that set and clear that flag. Before a battle,
 * PrepareFriendsToBattle revives and places each friend. Afterwards, RestoreFriends clears
 * actions, targets, consumable effects and attribute changes. Queries find friends by index, slot,
 * alive state or type, and selecting a friend routes its Equipment to the inventory manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FriendsManager : MonoBehaviour {

    public List<Vector3> friendPositionsOffset;
    public List<GameObject> friendCharacters;
    public GameObject friendSelected;
    public GameObject friendSelectedImg;
    /// <summary>
    /// Shared by FixedUpdate and both coroutines, so whichever clears it last stops the walk.
    /// </summary>
    bool _friendsInMovement = false;


    void FixedUpdate()
    {
        if (_friendsInMovement)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the group moves 5
            // units per second.
            transform.Translate(Vector2.right * 5 * Time.deltaTime);
        }
    }
    

    public void SetFriendSelected(GameObject characterObj)
    {
        friendSelected = characterObj;
        // Passing null clears the selection without changing the inventory's current equipment.
        if (friendSelected != null)
        {
            Managers.inventoryManager.SetCurrentEquipment(characterObj.GetComponent<Equipment>());
        }
    }

    public void SetFriendSelectedbyIndex(int index)
    {
        SetFriendSelected(friendCharacters[index]);
    }

    public void InstantiateFriends()
    {
        // The leader takes list index 0 and slot 0, and escort i takes slot i + 1.
        // friendPositionsOffset therefore needs scortIds.Length + 1 entries.
        GameObject friendPrefab = DataBases.characterDatabase.GetFriendById(Managers.selectionManager.leaderId);
        GameObject friend = Instantiate(friendPrefab, transform.position + friendPositionsOffset[0], friendPrefab.transform.rotation) as GameObject;
        friendCharacters.Add(friend);
        friend.transform.SetParent(transform);
        friend.GetComponent<Character>().actualPosition = 0;
        for(int i = 0; i < Managers.selectionManager.scortIds.Length; i ++)
        {
            GameObject friendPrefab_ = DataBases.characterDatabase.GetFriendById(Managers.selectionManager.scortIds[i]);
            GameObject friend_ = Instantiate(friendPrefab_, transform.position + friendPositionsOffset[i + 1], friendPrefab_.transform.rotation) as GameObject;
            friendCharacters.Add(friend_);
            friend_.transform.SetParent(transform);
            friend_.GetComponent<Character>().actualPosition = i + 1;
        }
    }

    public void MoveFriends()
    {
        _friendsInMovement = false;
        // Stops the after-battle walk by name before snapping to the origin. The string form only
        // stops coroutines started by name, which RestoreFriends does.
        StopCoroutine("FriendsInMovementAfterBattle");
        transform.position = new Vector2(0, 0);
        _friendsInMovement = true;
        StartCoroutine("FriendsInMovement");
        Managers.soundManager.PlayClip(SoundManager.SoundEnum.Walking);
    }

    IEnumerator FriendsInMovement()
    {
        // Walks 4 seconds, switches animations to idle, then keeps moving for 0.7 seconds more
        // because the flag is still set. In total that is 4.7 seconds at 5 units per second, about
        // 23.5 units. It then hands off to tutorial step 7 or the ready panel.
        yield return new WaitForSeconds(4.0f);
        FriendsWalkToIdle();
        yield return new WaitForSeconds(0.7f);
        _friendsInMovement = false;
        if (Managers.tutorialManager.activated)
        {
            Managers.tutorialManager.StartTutorialStep(7);
        }
        else
        {
            Managers.panelManager.ShowReadyPanel(true);

        }
        
    }

    void FriendsWalkToIdle()
    {
        for(int i=0; i< friendCharacters.Count; i ++)
        {
            friendCharacters[i].GetComponent<CharacterInAction>().WalkToIdle();
        }
    }

    void ResetAnimatorFriends()
    {
        for (int i = 0; i < friendCharacters.Count; i++)
        {
            friendCharacters[i].GetComponent<CharacterInAction>().Walking();
        }
    }

    void FriendsIdleToWalk()
    {
        for (int i = 0; i < friendCharacters.Count; i++)
        {
            friendCharacters[i].GetComponent<CharacterInAction>().Walking2();
        }
    }

    void RestoreEffectsFriends()
    {
        for (int i = 0; i < friendCharacters.Count; i++)
        {
            friendCharacters[i].GetComponent<CharacterInAction>().RestoreEffects();
        }
    }

    IEnumerator FriendsInMovementAfterBattle()
    {
        _friendsInMovement = true;
        // After a battle the group walks for 11 seconds unless MoveFriends stops it sooner.
        yield return new WaitForSeconds(11.0f);
        _friendsInMovement = false;
    }

    public void PrepareFriendsToBattle()
    {
        for (int i = 0; i < friendCharacters.Count; i ++)
        {
            // Reactivates friends that were switched off and puts each back in the slot matching
            // its list index, restoring the full formation.
            friendCharacters[i].SetActive(true);
            friendCharacters[i].GetComponent<Character>().actualPosition = i;
            friendCharacters[i].GetComponent<CharacterStats>().Revive();
            friendCharacters[i].transform.position = transform.position + friendPositionsOffset[i];
            friendCharacters[i].GetComponent<ColorModifier>().SetColor(DataBases.colorDatabase.GetIluminationColor());
        }
    }
    
    public void RestoreFriends()
    {
        // Started by string name so that MoveFriends can stop it by the same name.
        StartCoroutine("FriendsInMovementAfterBattle");
        for (int i= 0; i < friendCharacters.Count; i ++)
        {
            Managers.battleManager.RemoveActions(friendCharacters[i]);
            friendCharacters[i].GetComponent<AlteredStates>().RestoreCharacter();
            friendCharacters[i].GetComponent<CharacterInAction>().checkAction = false;
            friendCharacters[i].GetComponent<CharacterInAction>().setCharacterTarget(null);
            friendCharacters[i].GetComponent<CharacterInAction>().ResetTimersAndPortrait();
            if (friendCharacters[i].GetComponent<Agent>() != null)
            {
                friendCharacters[i].GetComponent<Agent>().RestoreCritic();
            }
        }
        // Collects every ConsumableEffect in the scene, not just those on friends.
        List<ConsumableEffect> consumableEffects = FindObjectsOfType<ConsumableEffect>().ToList<ConsumableEffect>();
        for (int i = 0; i < consumableEffects.Count; i ++)
        {
            consumableEffects[i].RemoveEffect();
        }
        // Original attributes are restored after the effects are removed, so the saved originals
        // are the last values written.
        RestoreFriendsOriginalAttributes();
        ResetAnimatorFriends();
        RestoreEffectsFriends();
    }

    public void UpdateFriendsPositions()
    {
        // Repacks active friends into slots 0 upward in list order, as EnemiesManager.KillEnemy
        // does for enemies.
        int i = 0;
        foreach (GameObject e in friendCharacters)
        {
            if (e.activeInHierarchy)
            {
                e.GetComponent<Character>().actualPosition = i;
                e.transform.position = transform.position + friendPositionsOffset[i];
                i++;
            }
        }
    }

    public Sprite GetPortraitImage(int index)
    {
        return friendCharacters[index].GetComponent<Character>().portraitImg;
    }

    public Character.CharacterType GetFriendType(int index)
    {
        return friendCharacters[index].GetComponent<Character>().characterType;
    }

    public bool IsCharacterTypeInParty(Character.CharacterType type)
    {
        return friendCharacters.Any(t => t.GetComponent<Character>().characterType == type);
    }

    public void UpdateFriendsOriginalAttributes()
    {
        foreach(GameObject friend in friendCharacters)
        {
            // Takes the snapshot that RestoreFriendsOriginalAttributes later returns each friend
            // to.
            friend.GetComponent<CharacterStats>().UpdateOriginalAttributes();
        }
    }

    public void RestoreFriendsOriginalAttributes()
    {
        foreach (GameObject friend in friendCharacters)
        {
            friend.GetComponent<CharacterStats>().RestoreOriginalAttributes();
            friend.GetComponent<AlteredStates>().CheckAttributes();
            Managers.battleGUIManager.CheckInfoState(friend.GetComponent<CharacterStats>());
        }
    }

    public GameObject GetRandomAliveFriend()
    {
        // Here alive means active in the hierarchy, while GetFirstAliveFriend tests isDead
        // instead.
        List<GameObject> friends = friendCharacters.FindAll(t => t.gameObject.activeInHierarchy);
        return friends.Count > 0 ? friends[Random.Range(0, friends.Count)]:null;
    }

    public GameObject GetFirstAliveFriend()
    {
        foreach (GameObject friend in friendCharacters)
        {
            if (!friend.GetComponent<CharacterStats>().isDead)
            {
                return friend;
            }
        }
        return null;
    }

    public GameObject GetFriendInPosition(int pos)
    {
        foreach (GameObject friend in friendCharacters)
        {
            if (friend.activeInHierarchy && friend.GetComponent<Character>().actualPosition == pos)
            {
                return friend;
            }
        }
        return null;
    }

    public int NumFriendsAlive()
    {
        return friendCharacters.FindAll(t => t.activeInHierarchy).Count;
    }

    public bool NoFriends()
    {
        // All returns true on an empty list, so an empty party counts as having no friends.
        return friendCharacters.All(t => !t.activeInHierarchy);
    }

    public void FreeFriendsFromCharacter(GameObject character)
    {
        foreach (GameObject friend in friendCharacters)
        {

            if (friend.GetComponent<CharacterInAction>().characterTarget == character)
            {
                // A multi-attack friend whose enemy target goes away is moved to a random living
                // enemy, which may be null. In every other case the target is cleared.
                if(friend.GetComponent<CharacterStats>().hasMultipleAttack && !character.GetComponent<Character>().isFriend())
                {
                    friend.GetComponent<CharacterInAction>().setCharacterTarget(Managers.enemiesManager.GetRandomEnemy());
                }
                else
                {
                    friend.GetComponent<CharacterInAction>().setCharacterTarget(null);
                }
            }
        }
    }

    public void PutSelectedImg(GameObject friend)
    {
        // Placed 10 units along z from the friend and parented so it follows the friend.
        friendSelectedImg.transform.position = friend.transform.position + Vector3.forward * 10;
        friendSelectedImg.transform.SetParent(friend.transform);
        friendSelectedImg.SetActive(true);
    }

    public void HideSelectedImg()
    {
        friendSelectedImg.SetActive(false);
        friendSelectedImg.transform.SetParent(transform);
    }
}
