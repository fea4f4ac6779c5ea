/*
 * Grows the Critic attribute by criticMultiplier after every non-critical action and undoes all of
 * that growth once scriptCInAction reports a critical one.
 */
using UnityEngine;

public class Agent : MonoBehaviour
{
    [Range(1, 2)]
    public float criticMultiplier;

    /// <summary>
    /// Product of every multiplier applied since the last reset. For example, 1.2 applied twice
    /// gives 1.44, and RestoreCritic divides that back out.
    /// </summary>
    private float _criticAccumulated = 1;

    public CharacterInAction scriptCInAction;

    public void AccumulateCritic()
    {
        GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.Critic, criticMultiplier);
        _criticAccumulated *= criticMultiplier;
    }

    public void RestoreCritic()
    {
        GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.Critic, _criticAccumulated);
        _criticAccumulated = 1;
    }

    public void CheckCritic()
    {
        if (scriptCInAction.isCritic)
        {
            RestoreCritic();
        }
        else
        {
            AccumulateCritic();
        }
    }
}
