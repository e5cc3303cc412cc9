/*
 * Runs a credits roll. On start it plays music through the Main Camera's MusicBoxSound and appends
 * an ending message chosen by DataSaver.ending. Each physics step moves the text up, and once it
 * reaches maxScroll it starts the camera and music fades.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scroller : MonoBehaviour
{
    public float scrollSpeed;
    public float maxScroll;
    public Text creditsText;
    private RectTransform rect;
    public GameObject myCam;
    public string end1, end2, end3, end4;

    // Start is called before the first frame update
    void Start()
    {
        GameObject.Find("Main Camera").GetComponent<MusicBoxSound>().PlayMusic();

        rect = gameObject.GetComponent<RectTransform>();

        // Values of 0 or below get the no-ending text, 1 to 3 map to end1 to end3, and 4 or above,
        // such as 5, use end4.
        if (DataSaver.ending <= 0)
        {
            creditsText.text = creditsText.text + "You haven't earned any story endings yet. Keep looking!";
        }
        else if (DataSaver.ending == 1)
        {
            creditsText.text = creditsText.text + "You earned the " + end1 + " Ending. Can you find the other three?";
        }
        else if (DataSaver.ending == 2)
        {
            creditsText.text = creditsText.text + "You earned the " + end2 + " Ending. Can you find the other three?";
        }
        else if (DataSaver.ending == 3)
        {
            creditsText.text = creditsText.text + "You earned the " + end3 + " Ending. Can you find the other three?";
        }
        else if (DataSaver.ending >= 4)
        {
            creditsText.text = creditsText.text + "You earned the " + end4 + " Ending. Can you find the other three?";
        }
    }

    void FixedUpdate()
    {
        // Moves by scrollSpeed per fixed step, with no time scaling.
        rect.position = new Vector2(rect.position.x, rect.position.y + scrollSpeed);

        // The text keeps moving, so after maxScroll is passed this runs on every later step and
        // calls both fades repeatedly.
        if (rect.position.y >= maxScroll)
        {
            if (DataSaver.ending > 0)
            {
                // Any earned ending is replaced by 5, while values of 0 or below stay unchanged.
                DataSaver.ending = 5;
            }
            myCam.GetComponent<CreditCamFader>().GoFade();
            GameObject.Find("Main Camera").GetComponent<MusicBoxSound>().FadeMusic();
        }
    }
}
