/*
 * Once CheckCharge finds health under healthToStartCharge, a countdown of timeToExplote seconds
 * starts and is shown as a colour tint. When it reaches zero, the character deals energy damage to
 * the friend in position 0 and then dies.
 */
using UnityEngine;

public class StoneIdol : MonoBehaviour {

    public bool charging;

    [Range(0,1)]
    public float healthToStartCharge;

    public float timeToExplote;
    private float _boomTimer;
    private float healthWhenCharge;

    [Range(0,3)]
    public float damageFactor;

    void Update()
    {
        if (charging)
        {
            _boomTimer -= Time.deltaTime;

            if (_boomTimer <= 0)
            {
                Explode();
            }

            // The colour scale rises from 0 to 1 as the timer runs down.
            GetComponent<ColorModifier>().ScaleColor(1 - (_boomTimer / timeToExplote));
        }
    }
    public void CheckCharge()
    {
        if (!charging && GetComponent<CharacterStats>().IsHealthUnderPercentage(healthToStartCharge))
        {
            _boomTimer = timeToExplote;
            charging = true;

        }
    }

    private void Explode()
    {
        var targetObj = Managers.friendsManager.GetFriendInPosition(0);

        if (targetObj != null)
        {

            var particle = Instantiate(DataBases.effectDatabase.GetEffectByName("Effect06_02"), transform.position+ Vector3.up *3, Quaternion.identity) as GameObject;
            Destroy(particle, 1);

            // Damage is attack × damageFactor, truncated, and sent as a critical Energy hit with
            // no attacker, so ProfessorProtection cannot reflect it.
            targetObj.GetComponent<CharacterStats>().TakeDamage((int)(GetComponent<CharacterStats>().GetAttackValue() * damageFactor), CharacterStats.DamageType.Energy, null,true);
            Managers.soundManager.PlayClip(SoundManager.SoundEnum.EnergyExplosion);
        }

        // Dies whether or not a friend stood in position 0.
        GetComponent<CharacterStats>().Die();

    }
}
