/*
 * Carries no logic; its presence makes CharacterStats.TakeDamage reflect damage back to the
 * attacker.
 */
using UnityEngine;

public class ProfessorProtection : MonoBehaviour
{
    void Start()
    {
    }
}
