/*
 * Destroys its object after timeToEvaporate seconds of scaled time, so pausing also halts
 * evaporation.
 */
using UnityEngine;

public class Pheromone : MonoBehaviour
{
    private float time = 0f;
    public float timeToEvaporate;

    private void Update()
    {
        time += Time.deltaTime;
        if (time >= timeToEvaporate)
        {
            Debug.Log("A pheromone hit the ground too hard.");
            Destroy(gameObject);
        }
    }
}
