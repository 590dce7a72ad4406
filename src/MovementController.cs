/*
 * Moves a rigidbody with the Horizontal and Vertical input axes and lets it pick up the ball.
 * Touching an object tagged "Ball" parents the ball in front of this object and turns off its
 * BallController and physics. Touching "Defender Gate" while carrying the ball shows
 * PenaltyController's menu with "Player Win" and pauses time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovementController : MonoBehaviour
{
    private Rigidbody rb;
    [SerializeField]
    private bool isChaseBall;

	// Start is called before the first frame update
	void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        float forwardMove = Input.GetAxis("Vertical");
        float sideMove = Input.GetAxis("Horizontal");

        // Full axis input moves one unit per second; for example, axis 1 over a 0.02 s frame moves
        // 0.02.
        Vector3 moveDirection = new Vector3(sideMove * Time.deltaTime, 0, forwardMove * Time.deltaTime);
        rb.MovePosition(transform.localPosition + moveDirection);
    }

    private void OnCollisionEnter(Collision collision)
    {
		if (collision.transform.tag == "Ball")
		{
			collision.transform.SetParent(gameObject.transform);
			// The ball is held 0.5 units up and 1 unit forward in this object's local space.
			collision.transform.localPosition = new Vector3(0, 0.5f, 1);
			// With BallController disabled, its Update can no longer switch the ball's physics
			// back on.
			collision.transform.GetComponent<BallController>().enabled = false;
			collision.transform.GetComponent<Rigidbody>().isKinematic = true;
			collision.transform.GetComponent<BoxCollider>().isTrigger = true;
			isChaseBall = true;
		}
		
		if (collision.transform.tag == "Defender Gate")
		{
			if (isChaseBall == true)
			{
                PenaltyController.penaltyController.panelMenu.SetActive(true);
                PenaltyController.penaltyController.textTitleMenu.text = "Player Win";
				Time.timeScale = 0f;
			}
		}
	}
}
