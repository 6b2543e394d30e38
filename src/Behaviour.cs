/*
 * Drives a Rigidbody2D ant: each fixed step it picks a heading from three sensor points ahead of
 * it, steers toward that heading, tries to pick up food near the center sensor and drops a
 * pheromone. The sensors read the food-pheromone mask while empty-handed and the other mask while
 * loaded, and LayPheromones drops FoodPheromone only while loaded, so each group reads the other's
 * trail. Entering a Nest trigger with food deletes the carried piece, and a raycast in Update
 * reverses the ant at walls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Behaviour : MonoBehaviour
{
    public float maxSpeed;
    public float steerStrength;
    public float wanderStrength;
    public float delay = 0.16f;

    public Rigidbody2D rb2d;

    [SerializeField] private LayerMask foodLayer;
    [SerializeField] private LayerMask pheromoneLayer;
    [SerializeField] private LayerMask foodPheromoneLayer;
    public LayerMask wallLayer;

    [SerializeField] private float viewRadius;
    [SerializeField] private float foodViewRadius;
    [SerializeField] private float viewAngle;

    [SerializeField] private GameObject NestPheromone;
    [SerializeField] private GameObject FoodPheromone;
    private bool hasFood = false;
    float time = 0f;
    private LayerMask myLayer;

    public Vector3 nestPos;

    private Vector2 position;
    private Vector2 velocity;
    private Vector2 desiredDirection;

    private Transform targetFood;
    private Transform targetPheromone;

    public Transform head;

    public float strength;

    public UnityEvent OnBegin, OnDone;

    public Transform target;

    private float distanceFromNest;

    private Vector2 randomPos;

    public float forceMultiplier;
    public GameObject leftDirection;
    public GameObject centerDirection;
    public GameObject rightDirection;
    private Vector2 forward;
    private int takenFoodLayer;

    private void Start()
    {
        myLayer = gameObject.layer;
        hasFood = false;
        takenFoodLayer = LayerMask.NameToLayer("TakenFood");
    }

    private void FixedUpdate()
    {
        position = rb2d.position;

        desiredDirection = FindDesiredDirection();

        Vector2 desiredVelocity = desiredDirection * maxSpeed;
        Vector2 desiredSteeringForce = (desiredVelocity - velocity) * steerStrength;

        // The full steering force is added in one step and only the sum is clamped: with maxSpeed
        // 2, steerStrength 2, velocity zero and heading (1,0), the force (4,0) gives velocity
        // (4,0), clamped to (2,0).
        velocity = Vector2.ClampMagnitude(velocity + desiredSteeringForce, maxSpeed);

        Debug.Log("Steering force is " + desiredSteeringForce);

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the position advances by
        // one physics step of velocity and MovePosition applies it through the rigidbody.
        position += velocity * Time.deltaTime;
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        rb2d.MovePosition(position);
        rb2d.SetRotation(angle);

        // forward is read after rotating and feeds CheckDistance's raycast in Update; TurnAround
        // negates it until the next fixed step overwrites it.
        forward = head.right;

        if (!hasFood) { HandleFood(); }

        LayPheromones();

        nestPos = transform.up;
    }

    private void Update()
    {
        CheckDistance();
    }

    public Vector2 FindDesiredDirection()
    {
        (int concentration, int direction) = FindConcentration();

        Debug.Log("The circle colliders with the most colliders has  elements.");

        // A concentration of 0 means no sensor saw a pheromone, so the heading becomes the
        // previous one plus a random offset of up to wanderStrength, renormalised.
        if (concentration == 0)
        {
            // Wander around until it finds food
            Debug.Log("Ant is wandering...");
            return (desiredDirection + Random.insideUnitCircle * wanderStrength).normalized;
        }

        // Otherwise the heading points from the body to the sensor that saw the most pheromones;
        // indices 0, 1 and 2 are left, center and right, the order FindConcentration checks them
        // in.
        if (direction == 0)
        {
            //Go left
            return (leftDirection.transform.position - transform.position).normalized;
        }
        else if (direction == 1)
        {
            //Forward
            return (centerDirection.transform.position - transform.position).normalized;
        }
        else if (direction == 2)
        {
            //Right
            return (rightDirection.transform.position - transform.position).normalized;
        }

        return Vector2.zero;
    }

    public (int, int) FindConcentration()
    {
        int layer;

        if (hasFood) { layer = pheromoneLayer; }
        else { layer = foodPheromoneLayer; }

        Collider2D[] detectionLeft = Physics2D.OverlapCircleAll(leftDirection.transform.position, viewRadius, layer);
        Collider2D[] detectionCenter = Physics2D.OverlapCircleAll(centerDirection.transform.position, viewRadius, layer);
        Collider2D[] detectionRight = Physics2D.OverlapCircleAll(rightDirection.transform.position, viewRadius, layer);

        Collider2D[][] arrays = { detectionLeft, detectionCenter, detectionRight };

        // When all three sensors are empty, maxLength stays 0 and mostElements stays -1, which
        // FindDesiredDirection reads as nothing seen.
        int mostElements = -1;
        int maxLength = 0;

        for (int i = 0; i < arrays.Length; i++)
        {
            // The strict comparison keeps the first of tied sensors: counts 3, 3, 1 choose left,
            // index 0.
            if (arrays[i].Length > maxLength)
            {
                maxLength = arrays[i].Length;
                mostElements = i; // Index of array with most elements
            }
        }

        return (maxLength, mostElements);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The head's first child is where HandleFood parents the carried food; reversing the
        // heading sends the ant back out.
        if (collision.gameObject.tag.Equals("Nest") && hasFood) {
            hasFood = false;
            Destroy(head.GetChild(0).gameObject);
            desiredDirection = -desiredDirection;
        }
    }

    public void CheckDistance()
    {
        // Runs every rendered frame with the forward cached by the last fixed step; a wallLayer
        // hit within 2 units flips the ant.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, forward, 2.0f, wallLayer);

        if (hit.collider != null)
        {
            Debug.Log("touching");
            TurnAround();
        }
    }

    private IEnumerator Reset()
    {
        yield return new WaitForSeconds(3f);
    }

    public void TurnAround()
    {
        velocity = -velocity;
        desiredDirection = -desiredDirection;
        forward = -forward;
    }

    private void BackHome()
    {
        if (targetPheromone != null)
        {
            desiredDirection = (targetPheromone.position - head.position).normalized;
            if (Vector2.Distance(targetPheromone.position, head.position) < 0.7f)
            {
                targetPheromone = null;
                desiredDirection = -desiredDirection;
            }
            return;
        }

        Collider2D[] pheromoneTargets = Physics2D.OverlapCircleAll(position, viewRadius, pheromoneLayer);

        if (pheromoneTargets.Length == 0) { return; }

        Transform pheromone = pheromoneTargets[Random.Range(0, pheromoneTargets.Length)].transform;
        Vector2 dirToTarget = (pheromone.position - head.position).normalized;

        if (Vector2.Angle(forward, dirToTarget) < viewAngle / 2)
        {
            targetPheromone = pheromone;
            return;
        }
    }

    private void FoodPheromones()
    {
        if (targetPheromone != null)
        {
            desiredDirection = (targetPheromone.position - head.position).normalized;
            if (Vector2.Distance(targetPheromone.position, head.position) < 0.7f) { targetPheromone = null; }
            return;
        }

        Collider2D[] foodPheromoneTargets = Physics2D.OverlapCircleAll(position, viewRadius, foodPheromoneLayer);

        if (foodPheromoneTargets.Length == 0) { return; }

        Transform pheromone = foodPheromoneTargets[Random.Range(0, foodPheromoneTargets.Length)].transform;
        Vector2 dirToTarget = (pheromone.position - head.position).normalized;

        if (Vector2.Angle(forward, dirToTarget) < viewAngle / 2)
        {
            targetPheromone = pheromone;
            return;
        }
    }

    private void HandleFood()
    {
        // Grab a piece of food
        Collider2D[] foodTargets = Physics2D.OverlapCircleAll(centerDirection.transform.position, foodViewRadius, foodLayer);

        if (foodTargets.Length != 0)
        {
            // The first overlap is moved onto the head and parented there; its new TakenFood layer
            // keeps foodLayer queries from finding it again whenever that mask leaves TakenFood
            // out.
            GameObject food = foodTargets[0].gameObject;
            food.transform.position = head.position;
            food.transform.parent = head;
            food.layer = takenFoodLayer;
            hasFood = true;
            desiredDirection = -desiredDirection;
            velocity = -velocity;
        }
    }

    private void LayPheromones()
    {
        time += Time.deltaTime;
        GameObject pheromone = hasFood ? FoodPheromone : NestPheromone;

        // time accumulates step lengths and at most one pheromone drops per call every 0.2 s;
        // subtracting keeps the remainder, so with 0.02 s steps one drops every tenth step.
        if (time >= 0.2f)
        {
            Instantiate(pheromone, head.position, Quaternion.identity);
            time -= 0.2f;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(leftDirection.transform.position, viewRadius);
        Gizmos.DrawSphere(centerDirection.transform.position, viewRadius);
        Gizmos.DrawSphere(rightDirection.transform.position, viewRadius);
    }
}
