/*
 * Onwards loads the scene whose name is stored in goTo.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WarningText : MonoBehaviour
{
    public string goTo;

    public void Onwards() {
        SceneManager.LoadScene(goTo);
    }
}
