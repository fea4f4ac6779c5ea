/*
 * Displays a floating number over a character as a UI Text that drifts upward every frame. Each
 * Initialize method sets the text, size and color, activates the object and schedules
 * DisableObjetc after duration seconds. DisableObjetc moves the object back to the origin and
 * hides it, so the same object can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating number shown over a character when it takes damage, heals or dodges an attack
/// </summary>
public class BattleNum : MonoBehaviour {

    public float speed;
	public Color physicDamageColor;
	public Color energyDamageColor;
	public Color pureDamageColor;
	public Color healthRecoverColor;
    public float duration = 1.5f;

	void Update () {
        RectTransform trans = GetComponent<RectTransform>();
        trans.position += Vector3.up * speed * Time.deltaTime;
	}

	/// <summary>
	/// A critical hit gets a trailing "!" and font size 100 instead of 60, so 25 critical shows
	/// "25!". A damage type outside the three cases keeps whatever color was set before.
	/// </summary>
	public void InitializeDamageNum(int amount, CharacterStats.DamageType damageType, bool isCritic)
    {
        GetComponent<Text>().text = amount.ToString();
		GetComponent<Text>().text += isCritic? "!":string.Empty;
		GetComponent<Text>().fontSize = isCritic ? 100 : 60;
		switch(damageType){
		case CharacterStats.DamageType.Physic:
			GetComponent<Text> ().color = physicDamageColor;
			break;
		case CharacterStats.DamageType.Energy:
			GetComponent<Text> ().color = energyDamageColor;
			break;
		case CharacterStats.DamageType.Pure:
			GetComponent<Text> ().color = pureDamageColor;
			break;
		}

        gameObject.SetActive(true);
        Invoke("DisableObjetc", duration);
    }

	public void InitializeHealingNum(int amount)
    {
		// The size is set back to 60 because an earlier critical number may have left it at 100.
		GetComponent<Text>().fontSize = 60;
        GetComponent<Text>().text = amount.ToString();
		GetComponent<Text>().color = healthRecoverColor;
        gameObject.SetActive(true);
        Invoke("DisableObjetc", duration);
    }

	public void InitializeMissNum(CharacterStats.DamageType damageType)
    {
		GetComponent<Text>().fontSize = 60;
		// The miss text comes from the game's text data and takes the color of the damage type
		// that was dodged.
		GetComponent<Text>().text = Managers.dataManager.textsData.GetOtherTexts().missText;
		switch(damageType){
		case CharacterStats.DamageType.Physic:
			GetComponent<Text> ().color = physicDamageColor;
			break;
		case CharacterStats.DamageType.Energy:
			GetComponent<Text> ().color = energyDamageColor;
			break;
		case CharacterStats.DamageType.Pure:
			GetComponent<Text> ().color = pureDamageColor;
			break;
		}
        gameObject.SetActive(true);
        Invoke("DisableObjetc",duration);
    }
	
    void DisableObjetc()
    {
        GetComponent<RectTransform>().position = Vector3.zero;
        gameObject.SetActive(false);
    }
}
