/*
 * Steps through a row of instruction slides with buttons or the Submit and Cancel inputs, keeping
 * only the slide at index id visible. The play button appears only on the last slide, and
 * advancing past that slide loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstructionsController : MonoBehaviour
{
    public GameObject[] slides;
    public int id;
    public Button next;
    public Button back;
    public Button play;

    private void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            Next();
        }
        
        if (Input.GetButtonDown("Cancel"))
        {
            Back();
        }
    }

    public void Next()
    {
        // With 3 slides, Next moves id from 0 to 1 and from 1 to 2, showing play on reaching 2; a
        // Next at 2 calls Play instead.
        if (id < slides.Length -1)
        {
            id++;
            if (id > 0)
            {
                slides[id -1].SetActive(false);
                play.gameObject.SetActive(false);
            }

            if (id == slides.Length -1)
            {
                play.gameObject.SetActive(true);
                play.Select();
            }

            if (id < slides.Length)
            {
                slides[id].SetActive(true);
            }
        }
        else
        {
            Play();
        }
    }

    public void Back()
    {
        // Back stops at the first slide, and leaving the last slide hides the play button again.
        if (id > 0)
        {
            id--;
            if (id < slides.Length)
            {
                slides[id + 1].SetActive(false);
            }

            play.gameObject.SetActive(false);
            slides[id].SetActive(true);
        }
    }

    public void Play()
    {
        LoadingSceneManager.Instance.LoadScene("SceneManager");
    }
}
