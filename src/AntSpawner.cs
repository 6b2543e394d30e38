/*
 * Spawns the configured number of ant copies at its own position two seconds after start, and
 * counts objects tagged Food that enter its trigger, writing the count to a UI text every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AntSpawner : MonoBehaviour
{
    public GameObject ant;
    public int amount;
    public Text foodCountText;
    private int foodCount;

    // Start is called before the first frame update
    private void Start()
    {
        StartCoroutine(Spawn());
        foodCount = 0;
    }

    private void Update()
    {
        foodCountText.text = foodCount.ToString();
        Debug.Log("Food count: " + foodCount.ToString());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag.Equals("Food")) { foodCount++; }
    }

    private IEnumerator Spawn()
    {
        // WaitForSeconds uses scaled time, so pausing delays the spawn.
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < amount; i++)
        {
            Instantiate(ant, transform.position, Quaternion.identity);
        }
    }
}
