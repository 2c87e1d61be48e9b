/*
 * Backs the settings screen. Start restores the ambient object's visibility and shows the stored
 * longitude, latitude and timeout in brackets. Each edit is saved both to PlayerPrefs and to a
 * text file under SophiaBrain/storedDatas in the stored working directory. Longitude and latitude
 * are saved as typed. The timeout must parse as an integer from 2 to 60; otherwise the _invalid
 * panel shows and nothing is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;


public class settignsController : MonoBehaviour
{
    public GameObject _invalid;
    public GameObject ambient;

    public Text lon;
    public Text lat;
    public Text timeout;
    string ambientValue;
    string voiceInput;

    private void Start()
    {
        if (PlayerPrefs.GetInt("ambient", 0) == 1)
        {
            ambient.gameObject.SetActive(true);
        }
        else
        {
            ambient.gameObject.SetActive(false);
        }

        _invalid.gameObject.SetActive(false);

        lon.text = "(" + PlayerPrefs.GetString("lon") + ")";
        lat.text = "(" + PlayerPrefs.GetString("lat") + ")";
        timeout.text = "(" + PlayerPrefs.GetString("timeout") + ")";
    }

    public void ReadStringInputFromLon(string s)
    {
        PlayerPrefs.SetString("lon", s);
        File.WriteAllText(PlayerPrefs.GetString("workingDir")+@"/SophiaBrain/storedDatas/lon.txt", s);
    }

    public void ReadStringInputFromLat(string s)
    {
        PlayerPrefs.SetString("lat", s);
        File.WriteAllText(PlayerPrefs.GetString("workingDir") + @"/SophiaBrain/storedDatas/lat.txt", s);
    }

    public void ReadStringInputFromTimeOut(string s)
    {
        // Empty input returns without touching the _invalid panel or either store.
        if (s == "")
        {
            return;
        }
        int Convetd;
        if (!Int32.TryParse(s, out Convetd))
        {
            _invalid.gameObject.SetActive(true);
            return;
        }

        // Example: "1" or "61" shows _invalid, while "30" hides it and is saved to the pref and to
        // timeOut.txt exactly as typed.
        if (Convetd < 2 || Convetd > 60)
        {
            _invalid.gameObject.SetActive(true);
            return;
        }
        else
        {
            PlayerPrefs.SetString("timeout", s);
            _invalid.gameObject.SetActive(false);
        }

        File.WriteAllText(PlayerPrefs.GetString("workingDir") + @"/SophiaBrain/storedDatas/timeOut.txt", s);
    }

    /// <summary>
    /// Writes "1" or "0" to ambient.txt and mirrors the value in the ambient pref that Start reads.
    /// </summary>
    public void ReadStringInputFromAmbient(bool value)
    {
        if (value)
        {
            ambient.gameObject.SetActive(true);
            ambientValue = "1";
            PlayerPrefs.SetInt("ambient", 1);
        }
        else
        {
            ambientValue = "0";
            PlayerPrefs.SetInt("ambient", 0);
        }
        File.WriteAllText(PlayerPrefs.GetString("workingDir") + @"/SophiaBrain/storedDatas/ambient.txt", ambientValue);
    }
}
