/*
 * GoCredits loads the scene whose name is stored in nextLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class World_Light_Level : MonoBehaviour
{
    public string nextLevel;

    public void GoCredits() {
        SceneManager.LoadScene(nextLevel);
    }
}
