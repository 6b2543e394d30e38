using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private Rigidbody2D body;

    public float runSpeed = 5f;

    private float horizontal, vertical;

    // Start is called before the first frame update
    private void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input is read per frame and applied in FixedUpdate. GetAxisRaw gives -1, 0 or 1 with no
        // smoothing.
        horizontal = Input.GetAxisRaw("Horizontal");
        vertical = Input.GetAxisRaw("Vertical");
    }

    private void FixedUpdate()
    {
        // Diagonal input gives a speed of runSpeed·√2, about 7.07 at 5.
        body.velocity = new Vector2(horizontal * runSpeed, vertical * runSpeed);
    }
}
