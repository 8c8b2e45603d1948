/*
 * Loads scenes from a UI click or from controller buttons. With Restart set, either path reloads
 * the active scene; otherwise the click loads the given index and the controller loads index 1. On
 * restart screens, a new press of any controller button 0–7 also quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevelButton : MonoBehaviour
{

    public bool Restart;
    public void OnButtonClick(int index)
    {
        if (Restart)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        else
        {
            SceneManager.LoadScene(index);
        }
    }
    /// <summary>
    /// Only the first entry is read, as the controller button index.
    /// </summary>
    public int[] buttons = new int[1];
    void Update()
    {
        if (OctoController.ButtonPressed(buttons[0]))
        {
            if (Restart)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            else
            {
                // The controller path always loads build index 1, whatever index OnButtonClick
                // would receive.
                SceneManager.LoadScene(1);
            }
        }

        bool anyButtonDown = true;
        // anyButtonDown ends true if any of buttons 0–7 went down this frame, so any new press quits
        // from a restart screen.
        for (int i = 0; i <= 7; i++)
        {
            // ButtonDown marks a found press as pressed, and the break stops the loop before it
            // can consume presses on higher buttons.
            if (!OctoController.ButtonDown(i))
            {
                anyButtonDown = false;
            }
            else { anyButtonDown = true; break; }
        }
        if (anyButtonDown)
        {
            if (Restart)
            {
                Application.Quit();
            }
        }
    }
}
