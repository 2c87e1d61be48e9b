/*
 * Quits the application when the exit button is clicked, first asking the external helper to shut
 * down when it is running. The shutdown request is made only when the SophiaRunning pref is 1 and
 * isRunning.txt exists under the stored working directory. In that case the running panel is
 * swapped for the closing panel, "1" is written to exit.txt, and the app waits six seconds. Every
 * branch resets SophiaRunning and countine to 0 before Application.Quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class exit : MonoBehaviour
{
    public Button exit_button;
    public GameObject _closing;
    public GameObject _running;

    // Start is called before the first frame update
    void Start()
    {
        exit_button.GetComponent<Button>().onClick.AddListener(quit);
    }

    void quit()
    {
        StartCoroutine(closing());
    }

    IEnumerator closing()
    {
        if (PlayerPrefs.GetInt("SophiaRunning", 0) == 1)
        {
            if (File.Exists(PlayerPrefs.GetString("workingDir") + @"/SophiaBrain/storedDatas/isRunning.txt"))
            {
                _running.gameObject.SetActive(false);
                _closing.gameObject.SetActive(true);
                File.WriteAllText(PlayerPrefs.GetString("workingDir") + "/SophiaBrain/storedDatas/exit.txt", "1");
                // The flags are reset and the app quits only after this six-second wait, so
                // exit.txt is written well before the process ends.
                yield return new WaitForSeconds(6);
                PlayerPrefs.SetInt("SophiaRunning", 0);
                PlayerPrefs.SetInt("countine", 0);
                Application.Quit();
            }
            else
            {
                _running.gameObject.SetActive(false);
                PlayerPrefs.SetInt("SophiaRunning", 0);
                PlayerPrefs.SetInt("countine", 0);
                Application.Quit();
            }
        }
        else
        {
            PlayerPrefs.SetInt("SophiaRunning", 0);
            PlayerPrefs.SetInt("countine", 0);
            Application.Quit();
        }
    }
}
