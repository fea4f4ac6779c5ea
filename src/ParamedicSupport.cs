/*
 * Heals its character by amount times max health. Start sets amount to 15, and AddHealth caps the
 * heal at the missing health.
 */
using UnityEngine;

public class ParamedicSupport : MonoBehaviour
{
    public float timeForAddHealth;

    public float amount;

    bool check;

    void Start()
    {
        amount = 15;
    }

    public void AddHealth()
    {
        GetComponent<CharacterStats>().AddPercentageHealth(amount);
        Debug.Log("Paramedic Suport!! Oh yeah!!");
    }
}
