/*
 * Places pieces where the player clicks and spawns the ball once. On mouse release each frame, an
 * attacker and a defender placement are both tried. Each needs a raycast hit on its own ground,
 * energy above its cost in EnergyController, and fewer than 8 of that kind. Pieces and the ball
 * are parented to this object's parent at unit scale. PlayerController lowers currentAttacker and
 * calls CheckPlayer before each search and after each removal.
 */
using UnityEngine;

public class SpawnController : MonoBehaviour
{
    public static SpawnController spawnController;
    public GameObject[] listPlayer;

    [SerializeField] protected GameObject prefabAttacker;
    [SerializeField] protected GameObject prefabDefender;
    [SerializeField] protected GameObject prefabBall;

    [SerializeField] protected GameObject groundAttacker;
    [SerializeField] protected GameObject groundDefender;

    /// <summary>
    /// Set once the ball exists, so SpawnBall creates it a single time.
    /// </summary>
    [SerializeField] private bool isBallSpawned;

    [SerializeField] public int currentAttacker;

    [SerializeField] public int currentDefender;
        
    /// <summary>
    /// Keeps the first instance as the static reference and destroys the GameObject of any
    /// duplicate.
    /// </summary>
    void Awake()
    {
        if (spawnController == null)
        {
            spawnController = this;
        }
        else if(spawnController != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Only the attacker ground is looked up here, because SpawnBall and attacker placement use
        // it.
        groundAttacker = GameObject.FindGameObjectWithTag("Ground Attacker");
    }

    void Update()
    {
        // Both placements check the same release, but each needs its own ground tag, so one click
        // places at most one piece.
        SpawnAttacker();
        SpawnDefender();
        SpawnBall();
    }

    private void SpawnBall()
    {
        if(isBallSpawned == false)
        {
            GameObject ball = Instantiate(prefabBall);
            ball.transform.SetParent(gameObject.transform.parent);
            // A random point on the attacker ground's footprint, taken as its local position ±
            // half its local scale. For example, x 0 with scale 10 gives x in [-5, 5]. The ball
            // sits 0.5 above the ground's local y.
            ball.transform.localPosition = new Vector3(
                Random.Range(groundAttacker.transform.localPosition.x - groundAttacker.transform.localScale.x / 2, groundAttacker.transform.localPosition.x + groundAttacker.transform.localScale.x / 2),
                groundAttacker.transform.localPosition.y + 0.5f,
                Random.Range(groundAttacker.transform.localPosition.z - groundAttacker.transform.localScale.z / 2, groundAttacker.transform.localPosition.z + groundAttacker.transform.localScale.z / 2));
            ball.transform.localScale = new Vector3(1, 1, 1);
            isBallSpawned = true;
        }
    }

    private void SpawnAttacker()
    {
            // Strictly greater: energy equal to the cost is not enough.
            if (EnergyController.energyController.energy.attackerCurrentEnergy > EnergyController.energyController.energy.attackerCost)
            {
                if (Input.GetMouseButtonUp(0) && currentAttacker < 8)
                {
                    AttackerMouseDetection();
                    CheckPlayer();
                }
            }
    }

    private void SpawnDefender()
    {
        if (EnergyController.energyController.energy.defenderCurrentEnergy > EnergyController.energyController.energy.defenderCost)
        {
            if (Input.GetMouseButtonUp(0) && currentDefender < 8)
            {
                DefenderMouseDetection();
                
            }
        }
    }

    private void AttackerMouseDetection()
    {
        Vector3 mousePos = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        GameObject ball = GameObject.FindGameObjectWithTag("Ball");

        if (Physics.Raycast(ray, out RaycastHit hitData))
        {
            // The hit is taken into the space of the pitch that holds the pieces and the ball.
            Vector3 hitPoint = gameObject.transform.parent.InverseTransformPoint(hitData.point);
            // The click must land on attacker ground outside a 2-by-2 square around the ball. For
            // example, a ball at x 3, z 0 rejects clicks with x in [2, 4] and z in [-1, 1].
            if (hitData.transform.tag == "Ground Attacker"
                && (hitPoint.x > ball.transform.localPosition.x + 1
                || hitPoint.x < ball.transform.localPosition.x - 1
                || hitPoint.z > ball.transform.localPosition.z + 1
                || hitPoint.z < ball.transform.localPosition.z - 1))
            {
                if(hitData.transform.tag != "Attacker")
                {
                    EnergyController.energyController.SpawnAttacker();
                    GameObject attacker = Instantiate(prefabAttacker);
                    attacker.transform.SetParent(gameObject.transform.parent);
                    // Height comes from the ground object's local y plus 0.5, not from the hit
                    // point.
                    attacker.transform.localPosition = new Vector3(hitPoint.x, hitData.transform.localPosition.y + 0.5f, hitPoint.z);
                    attacker.transform.localScale = new Vector3(1, 1, 1);
                    currentAttacker++;
                } 
            }
        }
    }

    private void DefenderMouseDetection()
    {
        Vector3 mousePos = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);

        if (Physics.Raycast(ray, out RaycastHit hitData))
        {
            Vector3 hitPoint = gameObject.transform.parent.InverseTransformPoint(hitData.point);
            // Defenders have no distance rule around the ball.
            if (hitData.transform.tag == "Ground Defender")
            {
                if(hitData.transform.tag != "Defender")
                {
                    EnergyController.energyController.SpawnDefender();
                    GameObject defender = Instantiate(prefabDefender);
                    defender.transform.SetParent(gameObject.transform.parent);
                    defender.transform.localPosition = new Vector3(hitPoint.x, hitData.transform.localPosition.y + 0.5f, hitPoint.z);
                    defender.transform.localScale = new Vector3(1, 1, 1);

                    currentDefender++;
                }
            }
        }
    }

    /// <summary>
    /// Returns only active objects with the tag, and an empty array when none match.
    /// </summary>
    public void CheckPlayer()
    {
        listPlayer = GameObject.FindGameObjectsWithTag("Attacker");
    }
    
}
