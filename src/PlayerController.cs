/*
 * Drives one attacker or defender piece each frame through three phases: a grayscale spawn delay
 * with physics off, an active phase, and an inactive recovery phase after being caught. Active
 * attackers run toward the defender gate and veer to a loose ball inside their areaDetect box. An
 * attacker holding the ball keeps nearestPlayer pointed at the closest free attacker and passes it
 * to BallController. Defenders chase the attacker holding the ball and otherwise walk back to the
 * position saved in Start. Collision and trigger handlers pick up and release the ball, end the
 * round through GameController and ScoreController, and keep SpawnController's attacker count and
 * list current.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private Animator anim;
    [SerializeField] protected Rigidbody rb;
    /// <summary>
    /// Seconds left in the spawn phase. It is only ever decremented, so the spawn phase happens
    /// once per piece.
    /// </summary>
    [SerializeField] private float spawnTime = 0.5f;

    public GameObject area;

    [SerializeField] protected GameObject ball;
    /// <summary>
    /// Shared by both roles. For a carrying attacker it is the closest free attacker; for a
    /// defender it is the attacker holding the ball. Null means there is no such piece.
    /// </summary>
    [SerializeField] protected GameObject nearestPlayer;
    [SerializeField] protected GameObject attackerGate;
    [SerializeField] protected GameObject defenderGate;
    [SerializeField] protected GameObject indicator;
    [SerializeField] protected AudioSource audio;
    [SerializeField] protected AudioClip clipPass;
    [SerializeField] protected AudioClip clipDribling;

    [SerializeField] protected GameObject backgroundCountdown;
    [SerializeField] protected TextMesh textCountdown;

    [SerializeField] private Material grayscale;
    [SerializeField] private Material rgb;

    [SerializeField] private Material indicatorNormal;
    [SerializeField] private Material indicatorHighlight;

    [SerializeField] private float attackerNormalSpeed;
    [SerializeField] private float attackerCarryingSpeed;
    [SerializeField] private float defenderNormalSpeed;
    [SerializeField] private float defenderRepositionSpeed;

    /// <summary>
    /// Recovery delays after a catch. Update resets them to 2.5 and 4 when they run out, so
    /// inspector values only shape the first recovery.
    /// </summary>
    [SerializeField] private float attackerReactiveTime = 2.5f;
    [SerializeField] private float defenderReactiveTime = 4f;

    /// <summary>
    /// Half-width of a square in parent-local x and z, not a circle. For example, 3 reacts to
    /// anything within ±3 on both axes, corners included.
    /// </summary>
    [SerializeField] private float areaDetect;

    /// <summary>
    /// Home spot in world space, copied in Start. Defenders walk back here with MoveTowards and
    /// test arrival with Vector3 equality.
    /// </summary>
    [SerializeField] private Vector3 defenderPosition;

    /// <summary>
    /// isActive chooses between the active and recovery branches of Update, and isSpawn overrides
    /// both until spawnTime runs out.
    /// </summary>
    public bool isActive;
    public bool isAttacker;
    public bool isDefender;
    /// <summary>
    /// True while this attacker holds the ball. It is set when the ball is touched and cleared when
    /// a defender catches the carrier.
    /// </summary>
    public bool isChaseBall;
    public bool isSpawn;


    /// <summary>
    /// Caches components and gate objects, and a defender records its starting position as home.
    /// Setting isSpawn here makes every piece begin in the spawn phase.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();

        attackerGate = GameObject.FindGameObjectWithTag("Attacker Gate");
        defenderGate = GameObject.FindGameObjectWithTag("Defender Gate");
        isSpawn = true;

        if (isDefender)
        {
            defenderPosition.x = gameObject.transform.position.x;
            defenderPosition.y = gameObject.transform.position.y;
            defenderPosition.z = gameObject.transform.position.z;
        }
    }

    void Update()
    {
        // The lookup repeats while nothing is cached, so a ball that appears later, or replaces a
        // destroyed one, is picked up.
        if (ball == null)
        {
            ball = GameObject.FindGameObjectWithTag("Ball");
        }

        // Spawn phase: the piece is grayed, made a trigger and kinematic so it neither pushes nor
        // is pushed. The return skips all other logic until the timer ends.
        if (isSpawn)
        {
            GetComponentInChildren<MeshRenderer>().material = grayscale;
            GetComponentInChildren<BoxCollider>().isTrigger = true;
            rb.isKinematic = true;

            spawnTime -= Time.deltaTime;
            if (spawnTime <= 0)
            {
                // Starts the spawn animation; SpawnState sets this bool back to false when the
                // clip finishes.
                anim.SetBool("isSpawn", true);
                isSpawn = false;
                isActive = true;
            }
            return;
        }

        // Active phase. The return at its end keeps the recovery code below from also running in
        // the same frame.
        if (isActive)
        {
            GetComponentInChildren<MeshRenderer>().material = rgb;
            if (isAttacker)
            {
                if (!isChaseBall)
                {
                    indicator.GetComponent<MeshRenderer>().material = indicatorNormal;
                    // isBallChased is global, so once any attacker holds the ball, no other
                    // attacker steers toward it.
                    if (ball != null
                        && !GameController.gameController.isBallChased
                        && ball.transform.localPosition.x < transform.localPosition.x + areaDetect
                        && ball.transform.localPosition.x > transform.localPosition.x - areaDetect
                        && ball.transform.localPosition.z < transform.localPosition.z + areaDetect
                        && ball.transform.localPosition.z > transform.localPosition.z - areaDetect)
                    {
                        GetComponentInChildren<BoxCollider>().isTrigger = false;
                        rb.isKinematic = false;
                        transform.LookAt(new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z));
                        transform.position += transform.forward * attackerNormalSpeed * Time.deltaTime;
                    }
                    else
                    {
                        GetComponentInChildren<BoxCollider>().isTrigger = true;
                        rb.isKinematic = true;
                        // Moving before turning makes this step use last frame's facing. The
                        // target keeps the piece's own x and takes only the gate's z, so it runs
                        // straight down its lane.
                        transform.position += transform.forward * attackerNormalSpeed * Time.deltaTime;
                        transform.LookAt(transform.parent.TransformPoint(new Vector3(transform.localPosition.x, transform.localPosition.y, defenderGate.transform.localPosition.z)));
                    }

                }
                else
                {
                    // Carrier: the indicator is highlighted and the pass target is refreshed every
                    // frame for BallController. The piece then heads for the gate's x and z at
                    // carrying speed, or at normal speed during rush time.
                    indicator.GetComponent<MeshRenderer>().material = indicatorHighlight;
                    CheckNearestAttacker();
                    ball.transform.GetComponent<BallController>().nearestAttacker = nearestPlayer;
                    if (GameController.gameController.isRushTime)
                    {
                        transform.position += transform.forward * attackerNormalSpeed * Time.deltaTime;
                    }
                    else
                    {
                        transform.position += transform.forward * attackerCarryingSpeed * Time.deltaTime;
                    }
                    transform.LookAt(transform.parent.TransformPoint(new Vector3(defenderGate.transform.localPosition.x, transform.localPosition.y, defenderGate.transform.localPosition.z)));

                    // Checking isPlaying stops the dribble clip from restarting every frame; it
                    // plays again only after it ends.
                    if (!audio.isPlaying)
                    {
                        audio.clip = clipDribling;
                        audio.Play();
                    }
                }
            }

            if (isDefender)
            {
                // Only a carrier overwrites nearestPlayer. After the ball is dropped, the defender
                // keeps tracking the previous carrier until a new one appears.
                DetectAttackerWithBall();

                // Null when no attackers remain or the tracked one was destroyed. The defender
                // then stands facing the attacker gate with physics off.
                if (nearestPlayer == null)
                {
                    GetComponentInChildren<BoxCollider>().isTrigger = true;
                    rb.isKinematic = true;
                    transform.LookAt(transform.parent.TransformPoint(new Vector3(transform.localPosition.x, transform.localPosition.y, attackerGate.transform.localPosition.z)));

                    return;
                }

                transform.LookAt(transform.parent.TransformPoint(new Vector3(nearestPlayer.transform.localPosition.x, transform.localPosition.y, nearestPlayer.transform.localPosition.z)));
                // Chases only an active target inside the areaDetect box. An active target out of
                // range leaves the defender standing still, facing it.
                if (nearestPlayer.GetComponent<PlayerController>().isActive
                    && nearestPlayer.transform.localPosition.x < transform.localPosition.x + areaDetect
                    && nearestPlayer.transform.localPosition.x > transform.localPosition.x - areaDetect
                    && nearestPlayer.transform.localPosition.z < transform.localPosition.z + areaDetect
                    && nearestPlayer.transform.localPosition.z > transform.localPosition.z - areaDetect)
                {
                    GetComponentInChildren<BoxCollider>().isTrigger = false;
                    rb.isKinematic = false;
                    transform.position += transform.forward * defenderNormalSpeed * Time.deltaTime;
                }
                else
                {
                    // A target that is inactive after a catch sends the defender home with physics
                    // off. MoveTowards stops exactly on defenderPosition, so the inequality ends
                    // the walk.
                    if (nearestPlayer.GetComponent<PlayerController>().isActive == false && transform.position != defenderPosition)
                    {
                        GetComponentInChildren<BoxCollider>().isTrigger = true;
                        rb.isKinematic = true;
                        transform.LookAt(defenderPosition);
                        transform.position = Vector3.MoveTowards(transform.position, defenderPosition, defenderRepositionSpeed * Time.deltaTime);
                    }
                }
            }
            return;
        }

        // Recovery for a caught attacker: the remaining time is shown above the piece with one
        // decimal, facing the camera. For example, 1.26 shows as "1.3s". At zero the piece
        // reactivates and the timer is reset for its next catch.
        if (isAttacker)
        {
            if (attackerReactiveTime > 0)
            {
                backgroundCountdown.SetActive(true);
                backgroundCountdown.transform.LookAt(Camera.main.transform);
                textCountdown.text = attackerReactiveTime.ToString("F1") + "s";
                attackerReactiveTime -= Time.deltaTime;
                GetComponentInChildren<MeshRenderer>().material = grayscale;
                GetComponentInChildren<BoxCollider>().isTrigger = true;
                rb.isKinematic = true;
            }
            else
            {
                backgroundCountdown.SetActive(false);
                isActive = true;
                attackerReactiveTime = 2.5f;
            }
        }

        // Inactive defender. In rush time it skips the countdown and reactivates once it stands on
        // its home spot. Otherwise it counts down defenderReactiveTime while walking home, and can
        // reactivate before arriving.
        if (isDefender)
        {
            // Keeps nearestPlayer current while inactive, so the active branch has a target as
            // soon as it resumes.
            DetectAttackerWithBall();

            if (GameController.gameController.isRushTime)
            {
                if (transform.position != defenderPosition)
                {
                    transform.LookAt(defenderPosition);
                    transform.position = Vector3.MoveTowards(transform.position, defenderPosition, defenderRepositionSpeed * Time.deltaTime);
                }
                else
                {
                    transform.LookAt(transform.parent.TransformPoint(new Vector3(transform.localPosition.x, transform.localPosition.y, attackerGate.transform.localPosition.z)));
                    isActive = true;
                }
            }
            else
            {
                if (defenderReactiveTime > 0)
                {
                    defenderReactiveTime -= Time.deltaTime;
                    GetComponentInChildren<MeshRenderer>().material = grayscale;
                    GetComponentInChildren<BoxCollider>().isTrigger = true;
                    rb.isKinematic = true;
                }
                else
                {
                    isActive = true;
                    defenderReactiveTime = 4;
                }
                if (transform.position != defenderPosition)
                {
                    transform.LookAt(defenderPosition);
                    transform.position = Vector3.MoveTowards(transform.position, defenderPosition, defenderRepositionSpeed * Time.deltaTime);
                }
                else
                {
                    transform.LookAt(transform.parent.TransformPoint(new Vector3(transform.localPosition.x, transform.localPosition.y, attackerGate.transform.localPosition.z)));
                }
            }
        }
    }

    /// <summary>
    /// Picks the closest other active attacker that does not hold the ball, or none; each search
    /// starts from the piece itself, which the "|| nearestPlayer == gameObject" clause replaces with
    /// the first such attacker checked.
    /// </summary>
    private void CheckNearestAttacker()
    {
        // Rebuilds listPlayer first, so attackers placed or destroyed since the last call are
        // counted.
        SpawnController.spawnController.CheckPlayer();

        // With exactly one attacker, this one, neither branch runs and nearestPlayer keeps its
        // previous value.
        if (SpawnController.spawnController.listPlayer != null && SpawnController.spawnController.listPlayer.Length > 1)
        {
            nearestPlayer = gameObject;
            for (int i = 0; i < SpawnController.spawnController.listPlayer.Length; i++)
            {
                if (nearestPlayer == null)
                {
                    nearestPlayer = gameObject;
                }
                else
                {
                    float distanceToCurrent = (transform.position - SpawnController.spawnController.listPlayer[i].transform.position).sqrMagnitude;
                    float distanceToNearest = (transform.position - nearestPlayer.transform.position).sqrMagnitude;

                    // Example: free active attackers at squared distances 9 and then 4. The first
                    // replaces self through the gameObject clause, then 4 < 9 replaces it. Squared
                    // distances keep the ordering without a square root.
                    if ((distanceToCurrent < distanceToNearest || nearestPlayer == gameObject)
                        && SpawnController.spawnController.listPlayer[i] != gameObject
                        && SpawnController.spawnController.listPlayer[i].GetComponent<PlayerController>().isActive
                        && !SpawnController.spawnController.listPlayer[i].GetComponent<PlayerController>().isChaseBall)
                    {
                        nearestPlayer = SpawnController.spawnController.listPlayer[i];
                    }
                }
            }
            // Self remaining means no eligible attacker was found, which becomes null so
            // BallController gets no pass target.
            if (nearestPlayer == gameObject)
            {
                nearestPlayer = null;
            }
        }
        else if (SpawnController.spawnController.listPlayer.Length == 0)
        {
            nearestPlayer = null;
        }


    }

    /// <summary>
    /// Returns at the first attacker in listPlayer with isChaseBall set. If the list is non-empty
    /// but holds no carrier, nearestPlayer is left unchanged.
    /// </summary>
    private void DetectAttackerWithBall()
    {
        SpawnController.spawnController.CheckPlayer();
        if (SpawnController.spawnController.listPlayer != null && SpawnController.spawnController.listPlayer.Length != 0)
        {
            for (int i = 0; i < SpawnController.spawnController.listPlayer.Length; i++)
            {
                if (SpawnController.spawnController.listPlayer[i].GetComponent<PlayerController>().isChaseBall == true)
                {
                    nearestPlayer = SpawnController.spawnController.listPlayer[i];
                    return;
                }
            }
        }
        else if (SpawnController.spawnController.listPlayer.Length == 0)
        {
            nearestPlayer = null;
        }
    }

    /// <summary>
    /// Contact rules by role. A touch that involves no ball carrier turns this piece back into a
    /// kinematic trigger so the two pass through each other.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (isAttacker)
        {
            if (isChaseBall == false)
            {
                if (collision.transform.tag == "Defender Gate")
                {
                    // A free attacker that reaches the defender gate is removed, and the count and
                    // list are updated. Destroy takes effect at the end of the frame, so the lines
                    // after it still run.
                    Destroy(gameObject);
                    SpawnController.spawnController.currentAttacker -= 1;
                    SpawnController.spawnController.CheckPlayer();
                }
            }
            else
            {
                if (collision.transform.tag == "Defender Gate")
                {
                    // Rounds 1, 3 and 5 credit an attacker goal to the player, and the other
                    // rounds credit it to the enemy.
                    if (GameController.gameController.roundGame == 1 || GameController.gameController.roundGame == 3 || GameController.gameController.roundGame == 5)
                        ScoreController.scoreController.playerScore += 1;
                    else ScoreController.scoreController.enemyScore += 1;

                    GameController.gameController.GameEnd("Attacker Win");
                }
            }

            // Pickup: the ball is parented to this attacker at local (0, 0.5, 1), slightly above
            // and ahead, so it moves with the carrier. The global flags stop other attackers
            // steering toward it.
            if (collision.transform.tag == "Ball")
            {
                GameController.gameController.isBallChased = true;
                GameController.gameController.attackerWithBall = gameObject;
                collision.transform.SetParent(gameObject.transform);
                collision.transform.localPosition = new Vector3(0, 0.5f, 1);
                collision.transform.GetComponent<BallController>().isChased = true;
                ball.transform.GetComponent<BallController>().isPass = false;
                isChaseBall = true;
            }

            if (collision.transform.tag == "Defender")
            {
                if (isChaseBall == true)
                {
                    // Caught with a pass target: the ball is returned to the pitch and marked
                    // isPass, while BallController already holds that target from Update. The
                    // attacker goes inactive and starts its recovery countdown. With no free
                    // attacker left, the defenders win the round.
                    if (nearestPlayer != null)
                    {
                        anim.SetBool("isCaught", true);
                        audio.clip = clipPass;
                        audio.Play();
                        GameController.gameController.isBallChased = false;
                        GameController.gameController.attackerWithBall = null;
                        ball.transform.SetParent(transform.parent);
                        ball.transform.GetComponent<BallController>().isChased = false;
                        ball.transform.GetComponent<BallController>().isPass = true;
                        isChaseBall = false;
                        isActive = false;
                    }
                    else
                    {
                        if (GameController.gameController.roundGame == 1 || GameController.gameController.roundGame == 3 ||GameController.gameController.roundGame == 5)
                            ScoreController.scoreController.enemyScore += 1;
                        else ScoreController.scoreController.playerScore += 1;
                        GameController.gameController.GameEnd("Defender Win");
                    }
                }
                else
                {
                    rb.isKinematic = true;
                    GetComponentInChildren<BoxCollider>().isTrigger = true;
                }
            }
        }

        // A defender that touches the carrier plays its catch animation and goes inactive to
        // recover. Touching a free attacker lets the two pass through each other.
        if (isDefender && collision.transform.tag == "Attacker")
        {
            if (collision.transform.GetComponent<PlayerController>().isChaseBall == true)
            {
                anim.SetBool("isCaught", true);
                isActive = false;
            }
            else
            {
                rb.isKinematic = true;
                GetComponentInChildren<BoxCollider>().isTrigger = true;
            }
        }
    }

    /// <summary>
    /// OnTriggerEnter fires once as the touch begins, so currentAttacker drops once for each
    /// fallen piece, even one that meets a fence piece and the gate together.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // isDestroyed also serves as the flag that this piece was already counted as removed.
        if (anim.GetBool("isDestroyed"))
        {
            return;
        }

        if (other.transform.tag == "Defender Fence")
        {
            anim.SetBool("isDestroyed", true);

            SpawnController.spawnController.currentAttacker -= 1;
            SpawnController.spawnController.CheckPlayer();
        }

        if (other.transform.tag == "Defender Gate")
        {
            anim.SetBool("isDestroyed", true);

            SpawnController.spawnController.currentAttacker -= 1;
            SpawnController.spawnController.CheckPlayer();
        }
    }

    /// <summary>
    /// Restores solid physics once a non-carrying piece leaves another piece it overlapped as a
    /// trigger, so later contacts register as collisions again.
    /// </summary>
    void OnTriggerExit(Collider other)
    {

        if (other.transform.tag == "Defender" && !isChaseBall)
        {
            GetComponentInChildren<BoxCollider>().isTrigger = false;
            rb.isKinematic = false;
        }

        if (other.transform.tag == "Attacker" && !isChaseBall)
        {
            GetComponentInChildren<BoxCollider>().isTrigger = false;
            rb.isKinematic = false;
        }
    }
}
