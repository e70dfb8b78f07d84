/*
 * Main menu start and quit actions, plus focus handling so a gamepad always has a selected button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField] private EventSystem eventSystem;

    [SerializeField] private Button startBtn;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // When a mouse click clears the selection, the start button is selected again and OnSelect
        // is called so it shows its highlighted state.
        if (eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(null);
            eventSystem.SetSelectedGameObject(startBtn.gameObject);
            startBtn.OnSelect(new BaseEventData(eventSystem)); 
        }
    }

    public void StartGame()
    {
        LoadingSceneManager.Instance.LoadScene("Tutorial");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
