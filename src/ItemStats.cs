/*
 * Holds the attribute values of one item: each slot has a name, an amount and a weight. The owning
 * Item picks one of three fillers by its type. DistributePoints scatters level points by weight
 * for weapons and clothes. GetExtraPercentage gives Extra items a level-scaled percentage per
 * weighted slot, and ConsumibleStats only sets quality from the first weight. level and quality
 * then feed Item.SetValueByLevel.
 */
using UnityEngine;

[System.Serializable]
public class ItemStats
{
    public int level;
    public int value;
    public ItemAttribute[] attributes;
    public float quality;

    /// <summary>
    /// The per-point step for each slot in DistributePoints, indexed like attributes: 20 for slot 4
    /// and 0.2 for slot 5, for instance. The Critic and Dodge slots ignore it.
    /// </summary>
    public readonly float[] AttributesMultiplier = new float[8] { 2, 2, 1.5f, 1.5f, 20, 0.2f, 1, 1 };


    public ItemStats()
    {
        InitializeStats();
    }

    public ItemStats(float[] weights)
    {
        InitializeStats();

        // weights needs at least attributes.Length entries.
        for (int i = 0; i < attributes.Length; i++)
        {
            attributes[i].weight = weights[i];
        }
    }

    private void InitializeStats()
    {
        // quality is not set here and starts at 0, which GetExtraPercentage checks.
        level = 0;
        value = 0;
        attributes = new ItemAttribute[CharacterStats.NumAttributes];
        
        for (int i = 0; i < attributes.Length; i++)
        {
            attributes[i] = new ItemAttribute();
            attributes[i].attributeName = CharacterStats.AttributesNames[i];
        }
    }

    //Da puntos aleatorios a los atributos
    public void DistributePoints(int points)
    {
        for (int i = 0; i < points; i++)
        {
            // One draw per point, walking the running sum of absolute weights. With Electric
            // Stick's weights, a draw of 0.7 passes slot 1 at 0.6 and lands on slot 5, where the
            // sum reaches 0.85. A draw the sum never exceeds places no point.
            float rand = Random.value;
            float sum = 0;

            for (int j = 0; j < attributes.Length; j++)
            {
                sum += Mathf.Abs(attributes[j].weight);

                if (rand < sum)
                {
                    //CONDICIONAL PARA CRITICO Y ESQUIVA ya que empiezan en 0
                    if (j == (int)CharacterStats.AttributesEnum.Critic || j == (int)CharacterStats.AttributesEnum.Dodge)
                    {
                        // The first point gives 5, then 2 per point below 15, then 1, so amounts
                        // go 5, 7, 9, 11, 13, 15, 16, 17.
                        if (attributes[j].amount == 0)
                        {
                            attributes[j].amount = 5;
                        }
                        else if (attributes[j].amount < 15)
                        {
                            attributes[j].amount += 2;
                        }
                        else 
                        {
                            attributes[j].amount += 1;
                        }
                    }
                    else
                    {
                        // The weight's sign picks the direction, so a -0.25 weight on slot 5
                        // subtracts 0.2 per point.
                        attributes[j].amount += (attributes[j].weight > 0 ? 1: -1) * AttributesMultiplier[j];
                    }

                    break;
                }
            }
        }

        // Three 1.5 steps give 4.5, which CharacterStats.Round turns into a whole value for both
        // defence slots.
        attributes[(int)CharacterStats.AttributesEnum.PhysicDefence].amount = CharacterStats.Round(attributes[(int)CharacterStats.AttributesEnum.PhysicDefence].amount);
        attributes[(int)CharacterStats.AttributesEnum.EnergyDefence].amount = CharacterStats.Round(attributes[(int)CharacterStats.AttributesEnum.EnergyDefence].amount);

        // Weapons and clothes always end with quality 1.
        quality = 1.0f;
    }

    public void GetExtraPercentage()
    {
        foreach(ItemAttribute atr in attributes)
        {
            if(atr.weight != 0)
            {
                //10% - 20% sube por nivel
                atr.amount =  (int)((atr.weight > 0 ? 1 : -1) * Mathf.Lerp(10, 20, Managers.gameManager.LevelRatio()));
                // The first weighted slot sets 2 and any later one 5, so single-slot items have
                // quality 2 and two-slot items 5.
                quality = (quality == 0 ? 2 : 5);
            }
        }

        // Slots without weight stay 0 after doubling.
        attributes[(int)CharacterStats.AttributesEnum.PhysicDefence].amount *= 2;
        attributes[(int)CharacterStats.AttributesEnum.EnergyDefence].amount *= 2;
    }

    public void ConsumibleStats()
    {
        // Consumables keep every amount at 0; only the price scale changes.
        quality = attributes[0].weight;
    }

    [System.Serializable]
    public class ItemAttribute
    {
        public string attributeName;
        public float amount;
        public float weight;

        public ItemAttribute()
        {
            attributeName = string.Empty;
            amount = 0;
            weight = 0;
        }
    }
}
