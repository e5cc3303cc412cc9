using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditCamFader : MonoBehaviour
{
    Animator myAnimator;

    // Start is called before the first frame update
    void Start()
    {
        myAnimator = gameObject.GetComponent<Animator>();
    }

    public void GoFade()
    {
        // Only starts the animation; ToMenu is the separate step that loads the menu scene.
        myAnimator.SetBool("fade", true);
    }

    public void ToMenu()
    {
        // The scene name must match a scene included in the build settings.
        SceneManager.LoadScene("Scene_Menu");
    }
}
