/*
 * Handles in-game input and time control: a left click spawns food under the mouse, Space toggles
 * pause, and UI buttons change the speed multiplier or load the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public GameObject food;

    public GameObject pauseText;
    public GameObject resumeText;

    private int timeSpeed;
    private int timePaused;

    // Start is called before the first frame update
    private void Start()
    {
        timeSpeed = 1;
        timePaused = 1;
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Vector3 spawnpoint = Input.mousePosition;
            // ScreenToWorldPoint treats z as distance in front of the camera, so food lands 10
            // units ahead of it.
            spawnpoint.z = 10f;
            Vector3 coords = Camera.main.ScreenToWorldPoint(spawnpoint);

            Instantiate(food, coords, Quaternion.identity);
        }
        else if (Input.GetKeyDown(KeyCode.Space)) { timePaused = 1 - timePaused; }

        if (timePaused == 0)
        {
            pauseText.SetActive(true);
            resumeText.SetActive(true);
        }
        else
        {
            pauseText.SetActive(false);
            resumeText.SetActive(false);
        }

        // At speed 3, game time runs three times as fast and each physics step covers about 0.0067
        // s instead of 0.02 s; pausing sets timeScale to 0 while Update keeps reading input.
        Time.fixedDeltaTime = 0.02f / timeSpeed;
        Time.timeScale = timeSpeed * timePaused;
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void SpeedUp()
    { timeSpeed += 1; }

    public void SpeedDown()
    { if (timeSpeed > 1) { timeSpeed -= 1; } }
}
