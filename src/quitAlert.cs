/*
 * Alert buttons: quit exits the app; cansel hides the panel and restores timeScale.
 */
using UnityEngine;

public class quitAlert : MonoBehaviour {
    public void quit() {
        Application.Quit();
    }

    public void cansel() {
        transform.localPosition = new Vector2(0, -1000);
        Time.timeScale = 1f;
    }
}
