/*
 * Picks which friend an enemy attacks: first after a random delay from StartIA, then again each
 * time a randomised countdown runs out during battle. Leaders target the first living friend, and
 * other enemies pick by expected damage weighted by difficulty. Each retarget resets the countdown
 * and lets AttackAbility drop modifiers left on a previous target.
 */
using UnityEngine;

public class EnemyIA : MonoBehaviour
{
    /// <summary>
    /// A character with this id never retargets on the timer; only StartIA or another direct call
    /// chooses its target.
    /// </summary>
    private const int WitchCharacterId = 108;

    public float maxIADelay = 1;
    public float changeTargetTime = 25;

    public float _changeTimer;

    // Use this for initialization
    void Start()
    {
        // The countdown is drawn between 75% and 125% of changeTargetTime, so 25 gives 18.75 to
        // 31.25 seconds.
        _changeTimer = Random.Range(changeTargetTime * 0.75f, changeTargetTime * 1.25f);
    }

    void Update()
    {
        if (BattleManager.inBattle && GetComponent<Character>().characterId != WitchCharacterId)
        {
            _changeTimer -= Time.deltaTime;
            if (_changeTimer <= 0)
            {
                GetTarget();
            }
        }
    }

    public void StartIA()
    {
        Invoke("GetTarget", Random.Range(0f, maxIADelay));
    }

    public void GetTarget()
    {

        if (Managers.friendsManager.NumFriendsAlive() > 0)
        {
            if (GetComponent<Character>().isLeader)
            {
                GetComponent<CharacterInAction>().setCharacterTarget(Managers.friendsManager.GetFirstAliveFriend());
            }
            else
            {
                FindTargetByDamage();

            }
            _changeTimer = Random.Range(changeTargetTime * 0.75f, changeTargetTime * 1.25f);

            if (GetComponent<AttackAbility>() != null && GetComponent<AttackAbility>().modifyAttributes)
            {
                GetComponent<AttackAbility>().CheckOldTarget();
            }
        }
    }

    private void FindTargetByDamage()
    {
        var characterTarget = Managers.friendsManager.GetRandomAliveFriend();
        var damage = GetComponent<CharacterStats>().AmountOfDamageMakeToCharacter(characterTarget);

        foreach (GameObject obj in Managers.friendsManager.friendCharacters)
        {
            if (obj.activeInHierarchy)
            {
                int objdamage = GetComponent<CharacterStats>().AmountOfDamageMakeToCharacter(obj);

                // A candidate replaces the current pick only if its damage times this weight is
                // larger. With weight 0.5, a candidate dealing 12 loses to a current pick of 7.
                float difficultyModifier = Mathf.Lerp(Managers.gameManager.GetDifficultyIAValue(), 1, Managers.gameManager.LevelRatio());

                if (objdamage * difficultyModifier > damage)
                {
                    characterTarget = obj;
                    damage = GetComponent<CharacterStats>().AmountOfDamageMakeToCharacter(characterTarget);
                }
            }
        }
        GetComponent<CharacterInAction>().setCharacterTarget(characterTarget);
    }
}
