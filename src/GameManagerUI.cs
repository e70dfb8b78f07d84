/*
 * Copies the match clock from GameManager into a label each frame while the match is playing, so
 * the label keeps its last value once the match ends.
 */
using TMPro;
using UnityEngine;

public class GameManagerUI : MonoBehaviour
{
    public TextMeshProUGUI timeText;

    private void Update()
    {
        if (GameManager.Instance.IsPlaying)
        {
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        timeText.text = $"Time: {GameManager.Instance.timeText}";
    }
}
