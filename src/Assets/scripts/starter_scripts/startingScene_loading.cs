/*
 * Runs the splash sequence. It resets the running, continue and request flags, then shows _3, _2
 * and _1 in turn for one second each before loading the main menu scene, about three seconds in
 * total.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class startingScene_loading : MonoBehaviour
{
    public GameObject _1;
    public GameObject _2;
    public GameObject _3;

    // Start is called before the first frame update
    void Start()
    {
        // With countine and SophiaRunning both at 0, booster takes its fresh boot path, and the
        // cleared reqCheck lets its request panel show again.
        PlayerPrefs.SetInt("SophiaRunning", 0);
        PlayerPrefs.SetInt("countine", 0);
        PlayerPrefs.SetInt("reqCheck", 0);
        PlayerPrefs.SetInt("req", 0);

        _1.gameObject.SetActive(false);
        _2.gameObject.SetActive(false);
        _3.gameObject.SetActive(false);

        StartCoroutine(loade());
    }

    IEnumerator loade()
    {
        _3.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        _3.gameObject.SetActive(false);
        _2.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        _2.gameObject.SetActive(false);
        _1.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);


        SceneManager.LoadScene("Sophia's menu");
    }
}
