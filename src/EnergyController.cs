/*
 * Keeps two regenerating energy pools, one for attackers and one for defenders, and draws each
 * pool as a row of bar images, one energy unit per image. Update refills each pool at
 * energyRegenSpeed per second, doubled during GameController's rush time, until it reaches the row
 * length. It then stretches the bar being filled to the fractional part of the energy and dims it
 * until it is full. SpawnAttacker and SpawnDefender spend a cost when enough energy is stored and
 * zero the bars being spent.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyController : MonoBehaviour
{
    /// <summary>
    /// Singleton: the first instance to run Awake is kept, and any later instance destroys its own
    /// GameObject.
    /// </summary>
    public static EnergyController energyController;
	protected TimerController timerController;

    [System.Serializable]
    public class Energy
    {
        [SerializeField]
        public Image[] attackerEnergy;
        [SerializeField]
        public Image[] defenderEnergy;
        public Color32 attackerColor;
        public Color32 defenderColor;
        /// <summary>
        /// The index of the bar currently filling is the floor of the current energy. It is
        /// recomputed at the start of Update, before regeneration, so it can lag by one frame.
        /// </summary>
        public int attackerIndex;
        public int defenderIndex;
        public int attackerCost;
        public int defenderCost;
        public float attackerCurrentEnergy;
        public float defenderCurrentEnergy;
        public float energyRegenSpeed;
    }

    public Energy energy = new Energy();

	private void Awake()
	{
        if (energyController == null)
        {
            energyController = this;
        }
        else if (energyController != this)
        {
            Destroy(this.gameObject);
        }
    }

	// Start is called before the first frame update
	void Start()
    {
		timerController = TimerController.timerController;
    }

    // Update is called once per frame
    void Update()
    {
		// Example: with energy at 2.99, the index is 2; regeneration then raises the energy to
		// 3.01, so bar 2 is drawn at scale 1.01 in full colour, and next frame the index becomes
		// 3.
		energy.attackerIndex = Mathf.FloorToInt(energy.attackerCurrentEnergy);
        energy.defenderIndex = Mathf.FloorToInt(energy.defenderCurrentEnergy);

        // Regeneration stops at the row length but can overshoot by one frame's gain, for example
        // 4.99 + 0.02 = 5.01 with five bars.
        if (energy.attackerCurrentEnergy < energy.attackerEnergy.Length)
        {
            if (GameController.gameController.isRushTime)
            {
                energy.attackerCurrentEnergy += (energy.energyRegenSpeed * Time.deltaTime) * 2;
            }
            else
            {
                energy.attackerCurrentEnergy += energy.energyRegenSpeed * Time.deltaTime;
            }
        }

        if (energy.defenderCurrentEnergy < energy.defenderEnergy.Length)
        {
            if (GameController.gameController.isRushTime)
            {
                energy.defenderCurrentEnergy += (energy.energyRegenSpeed * Time.deltaTime) * 2;
            }
            else
            {
                energy.defenderCurrentEnergy += energy.energyRegenSpeed * Time.deltaTime;
            }
        }

        // When the pool is full, the index equals the row length and no bar is touched, which
        // keeps the array access in range.
        if (energy.attackerIndex < energy.attackerEnergy.Length)
        {
            energy.attackerEnergy[energy.attackerIndex].transform.localScale = new Vector2(energy.attackerCurrentEnergy - energy.attackerIndex, energy.attackerEnergy[energy.attackerIndex].transform.localScale.y);
            
            // A bar that is still filling is drawn at alpha 100 of 255; it gets the full team
            // colour once its scale reaches 1.
            if (energy.attackerEnergy[energy.attackerIndex].transform.localScale.x < 1f)
            {
                energy.attackerEnergy[energy.attackerIndex].color = new Color32(energy.attackerColor.r, energy.attackerColor.g, energy.attackerColor.b, 100);
            }
            else
            {
                energy.attackerEnergy[energy.attackerIndex].color = energy.attackerColor;
            }
        }

        if (energy.defenderIndex < energy.defenderEnergy.Length)
        {
            energy.defenderEnergy[energy.defenderIndex].transform.localScale = new Vector2(energy.defenderCurrentEnergy - energy.defenderIndex, energy.defenderEnergy[energy.defenderIndex].transform.localScale.y);
            
            if (energy.defenderEnergy[energy.defenderIndex].transform.localScale.x < 1f)
            {
                energy.defenderEnergy[energy.defenderIndex].color = new Color32(energy.defenderColor.r, energy.defenderColor.g, energy.defenderColor.b, 100);
            }
            else
            {
                energy.defenderEnergy[energy.defenderIndex].color = energy.defenderColor;
            }
        }
    }

    public void SpawnAttacker()
    {
        if (energy.attackerCurrentEnergy >= energy.attackerCost)
        {
            // A full pool has its index one past the last bar, so clearing starts one lower.
            // Example: five bars, energy 5.01, cost 2: bars 4 and 3 are zeroed, leaving 3.01.
            if (energy.attackerCurrentEnergy >= energy.attackerEnergy.Length)
            {
                for (int i = energy.attackerIndex - 1; i > energy.attackerIndex - 1 - energy.attackerCost; i--)
                {
                    energy.attackerEnergy[i].transform.localScale = new Vector2(0, energy.attackerEnergy[i].transform.localScale.y);
                }
                energy.attackerCurrentEnergy -= energy.attackerCost;
            }
            else
            {
                // Clears the bar that is filling plus the cost minus one bars below it. Example:
                // energy 3.4, index 3, cost 2: bars 3 and 2 are zeroed and energy drops to 1.4,
                // and the next Update redraws bar 1 at 0.4.
                for (int i = energy.attackerIndex; i > energy.attackerIndex - energy.attackerCost; i--)
                {
                    energy.attackerEnergy[i].transform.localScale = new Vector2(0, energy.attackerEnergy[i].transform.localScale.y);
                }
                energy.attackerCurrentEnergy -= energy.attackerCost;
            }
        }
    }

    /// <summary>
    /// Mirrors SpawnAttacker for the defender pool and its bars.
    /// </summary>
    public void SpawnDefender()
    {
        if (energy.defenderCurrentEnergy >= energy.defenderCost)
        {
            if (energy.defenderCurrentEnergy >= energy.defenderEnergy.Length)
            {
                for (int i = energy.defenderIndex - 1; i > energy.defenderIndex - 1 - energy.defenderCost; i--)
                {
                    energy.defenderEnergy[i].transform.localScale = new Vector2(0, energy.defenderEnergy[i].transform.localScale.y);
                }
                energy.defenderCurrentEnergy -= energy.defenderCost;
            }
            else
            {
                for (int i = energy.defenderIndex; i > energy.defenderIndex - energy.defenderCost; i--)
                {
                    energy.defenderEnergy[i].transform.localScale = new Vector2(0, energy.defenderEnergy[i].transform.localScale.y);
                }
                energy.defenderCurrentEnergy -= energy.defenderCost;
            }
        }
    }
}
