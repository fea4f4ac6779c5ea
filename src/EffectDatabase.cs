/*
 * Returns the first effect prefab whose GameObject name equals the given name, or null when none
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectDatabase : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> effectsList;

    public GameObject GetEffectByName(string effectName)
    {

        return effectsList.FirstOrDefault(effect => effect.name == effectName);
    }
}
