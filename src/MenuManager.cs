/*
 * Button handlers for the main menu: load the simulation scene by name or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public void Play()
    {
        SceneManager.LoadScene("BiggerScale"); // Name of the new scene
    }

    public void Quit()
    {
        Application.Quit();
        Debug.Log("Quit!");
    }
}
