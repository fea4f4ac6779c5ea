/*
 * Each call to Stunning rolls stunProbability against the current target and stuns it for
 * stunnedTime, unless there is no target or it is already stunned.
 */
using UnityEngine;

public class Professor : MonoBehaviour
{
    public float stunnedTime;
    public CharacterInAction scriptCInAction;

    [Range(0, 1)]
    public float stunProbability;

    public void Stunning()
    {
        GameObject target = GetComponent<CharacterInAction>().characterTarget;
        if (target != null && !target.GetComponent<AlteredStates>().isStunned && Random.value <= stunProbability)
        {
            target.GetComponent<AlteredStates>().StunCharacter(stunnedTime);
        }
    }

}
