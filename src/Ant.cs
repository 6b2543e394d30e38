/*
 * Moves a free-roaming ant by steering its velocity toward a randomly jittered heading every
 * frame, then looks for food inside a view cone and steers to one claimed piece until it can be
 * attached to the head. HandleFood runs after the movement step, so any heading it sets is only
 * jittered and acted on in the next frame.
 */
using UnityEngine;

public class Ant : MonoBehaviour
{
    public float maxSpeed = 2f;
    public float steerStrength = 2f;
    public float wanderStrength = 1f;

    public Transform targetFood;
    public Transform head;

    public LayerMask foodLayer;
    public LayerMask takenFoodLayer;

    public float viewRadius = 2;
    float viewAngle = 120;

    private Vector2 position;
    private Vector2 velocity;
    private Vector2 desiredDirection;

    private Vector2 forward;

    // Update is called once per frame
    private void Update()
    {
        position = transform.position;
        desiredDirection = (desiredDirection + Random.insideUnitCircle * wanderStrength).normalized;

        Vector2 desiredVelocity = desiredDirection * maxSpeed;
        Vector2 desiredSteeringForce = (desiredVelocity - velocity) * steerStrength;
        // Example: maxSpeed 2, steerStrength 2, velocity zero, heading (1,0): desired velocity
        // (2,0), force (4,0), clamped to acceleration (2,0), so speed rises by 2 units per second
        // until it nears maxSpeed.
        Vector2 acceleration = Vector2.ClampMagnitude(desiredSteeringForce, steerStrength);

        velocity = Vector2.ClampMagnitude(velocity + acceleration * Time.deltaTime, maxSpeed);
        position += velocity * Time.deltaTime;

        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        transform.SetPositionAndRotation(position, Quaternion.Euler(0, 0, angle));

        forward = transform.right;

        HandleFood();
    }

    public void HandleFood() {
        if (targetFood == null)
        {
            Collider2D[] foodTargets = Physics2D.OverlapCircleAll(position, viewRadius, foodLayer);

            // Wander around until it finds food
            if (foodTargets.Length == 0)
            {
                return;
            }

            // Grab a piece of food
            Transform food = foodTargets[Random.Range(0, foodTargets.Length)].transform;

            // Vector from me to the target
            Vector2 dirToTarget = (food.position - head.position).normalized;

            // viewAngle is the full cone, so 120 accepts food within 60 degrees either side of
            // forward; food outside it is ignored and another random pick is tried next frame.
            if (Vector2.Angle(forward, dirToTarget) < viewAngle / 2)
            {
                food.gameObject.layer = LayerMask.NameToLayer("TakenFood");
                targetFood = food;
                return;
            }
        }
        else
        {
            desiredDirection = (targetFood.position - head.position).normalized;
            // Within 0.05 units the food is snapped to the head and parented so it moves with the
            // ant; clearing targetFood returns the ant to searching.
            if (Vector2.Distance(targetFood.position, head.position) < 0.05f)
            {
                // Set the targetFood to whatever the ant's mouth is
                targetFood.position = head.position;
                targetFood.parent = head;
                targetFood = null;
            }
        }
    }
}
