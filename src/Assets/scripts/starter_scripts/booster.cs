/*
 * Drives the startup screen that launches an external Python script and follows its state through
 * panels, PlayerPrefs and marker files. Start saves the app's base directory and writes the script
 * path to workingDir.txt when storedDatas exists. It then hides every panel and either runs boost
 * (check for two seconds, launch, wait five seconds, check state) or goes straight to running.
 * isStop is set by the no-network and missing-script coroutines and makes boost skip the launch.
 * running and wait7 check requestDownlanded.txt and isRunning.txt to choose between the running
 * panel and the error panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Diagnostics;
using System;
using UnityEngine.UI;

public class booster : MonoBehaviour
{
    public GameObject _analayze;
    public GameObject _startUp;
    public GameObject _running;
    public GameObject _noWifi;
    public GameObject _IncorrectPath;
    public GameObject _error;
    public GameObject _req;
    public GameObject _error2;
    public GameObject reqDowlanding;

    public Button restart;

    /// <summary>
    /// Set true by noWifiConnection and incorrectPath. boost reads it two seconds after analayzing
    /// to decide whether to launch.
    /// </summary>
    bool isStop;

    int runningSophia;
    int exit;
    string workingDir;

    // Start is called before the first frame update
    void Start()
    {
        // Stored in PlayerPrefs so the exit and settings scripts can build their SophiaBrain paths
        // from the same base directory.
        workingDir = AppDomain.CurrentDomain.BaseDirectory;
        PlayerPrefs.SetString("workingDir", workingDir);
        if (Directory.Exists(workingDir + @"/SophiaBrain/storedDatas"))
        {
            File.WriteAllText(workingDir + @"/SophiaBrain/storedDatas/workingDir.txt", workingDir + @"/SophiaBrain/Sophia.py");
        }

        _analayze.gameObject.SetActive(false);
        _startUp.gameObject.SetActive(false);
        _running.gameObject.SetActive(false);
        _noWifi.gameObject.SetActive(false);
        _error.gameObject.SetActive(false);
        _error2.gameObject.SetActive(false);
        _req.gameObject.SetActive(false);
        _IncorrectPath.gameObject.SetActive(false);

        restart.GetComponent<Button>().onClick.AddListener(res);

        runningSophia = PlayerPrefs.GetInt("SophiaRunning", 0);
        // The info and settings buttons set countine to 1. Coming back while SophiaRunning is 1
        // skips the launch, only re-checks the state, and then clears countine. With countine 0
        // and SophiaRunning 1, none of these branches runs.
        if (PlayerPrefs.GetInt("countine", 0) == 0 && runningSophia == 0)
        {
            StartCoroutine(boost());
        }
        else if (PlayerPrefs.GetInt("countine", 0) == 1 && runningSophia == 0)
        {
            StartCoroutine(boost());
        }
        else if (PlayerPrefs.GetInt("countine", 0) == 1 && runningSophia == 1)
        {
            running();
            PlayerPrefs.SetInt("countine", 0);
        }
    }

    /// <summary>
    /// Polled every frame. Once requestDownlanded.txt appears, req becomes 1 and the _req panel is
    /// shown a single time, guarded by reqCheck, which startingScene_loading resets to 0.
    /// </summary>
    void Update()
    {
        if (File.Exists(workingDir + @"/SophiaBrain/storedDatas/requestDownlanded.txt"))
        {
            PlayerPrefs.SetInt("req", 1);
        }

        if (PlayerPrefs.GetInt("req", 0) == 1)
        {
            if (PlayerPrefs.GetInt("reqCheck", 0) == 0)
            {
                _req.gameObject.SetActive(true);
                PlayerPrefs.SetInt("reqCheck", 1);
            }
            else
            {
                return;
            }
        }
        else
        {
            _req.gameObject.SetActive(false);
        }          
    }

    /// <summary>
    /// After a 0.9 s delay, polls connectivity every 10 s for up to 100 tries (about 1000 s). On
    /// reconnection it clears isStop and restarts boost from the check step.
    /// </summary>
    IEnumerator noWifiConnection()
    {
        yield return new WaitForSeconds(0.9f);
        _analayze.gameObject.SetActive(false);
        _noWifi.gameObject.SetActive(true);
        isStop = true;
        for (int i = 0; i != 100; i++)
        {
            yield return new WaitForSeconds(10);
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                isStop = false;
                _noWifi.gameObject.SetActive(false);
                StartCoroutine(boost());
                yield break;
            }
        }
    }

    IEnumerator boost()
    {
        analayzing();
        yield return new WaitForSeconds(2);

        // This runs after the two-second wait, so the 0.9 s and 0.4 s delays in noWifiConnection
        // and incorrectPath have already set isStop.
        if (!isStop)
        {
            startUpping();
            yield return new WaitForSeconds(5);
            running();
        }
    }

    IEnumerator incorrectPath()
    {
        yield return new WaitForSeconds(0.4f);
        _analayze.gameObject.SetActive(false);
        _IncorrectPath.gameObject.SetActive(true);
        isStop = true;
    }

    /// <summary>
    /// Signals exit.txt the same way the exit button does, clears SophiaRunning, and reloads
    /// startingScene, whose Start resets the remaining flags.
    /// </summary>
    void res()
    {
        _running.gameObject.SetActive(false);
        if (Directory.Exists(workingDir + "/SophiaBrain/storedDatas"))
        {
            File.WriteAllText(workingDir + "/SophiaBrain/storedDatas/exit.txt", "1");
        }
        PlayerPrefs.SetInt("SophiaRunning", 0);
        SceneManager.LoadScene("startingScene");
    }

    void analayzing()
    {
        _analayze.gameObject.SetActive(true);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            StartCoroutine(noWifiConnection());
        }

        // isStop is cleared only when the script exists. A missing network still sets it 0.9 s
        // later through noWifiConnection.
        if (File.Exists(workingDir + @"/SophiaBrain/Sophia.py"))
        {
            isStop = false;
        }
        else
        {
            StartCoroutine(incorrectPath());
        }
    }

    void startUpping()
    {
        _analayze.gameObject.SetActive(false);
        _startUp.gameObject.SetActive(true);

        // cmd.exe starts hidden with stdin redirected. The screen clear and the python call are
        // typed into it as commands, so the script runs with SophiaBrain as its working directory.
        var process = new Process
        {
            StartInfo =
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = false,
                    RedirectStandardError = true,
                    WorkingDirectory = workingDir + @"/SophiaBrain",
                    FileName = Path.Combine(Environment.SystemDirectory, "cmd.exe"),
                    RedirectStandardInput = true
                }
        };

        process.Start();

        process.StandardInput.WriteLine("cls");
        process.StandardInput.WriteLine("python \"" + workingDir + @"/SophiaBrain/Sophia.py" + "\"");
    }

    /// <summary>
    /// Used when requestDownlanded.txt is absent. Shows the downloading panel for seven seconds,
    /// sets SophiaRunning, then shows the running panel if isRunning.txt exists and _error2
    /// otherwise.
    /// </summary>
    IEnumerator wait7()
    {
        reqDowlanding.gameObject.SetActive(true);
        yield return new WaitForSeconds(7f);
        reqDowlanding.gameObject.SetActive(false);
        PlayerPrefs.SetInt("SophiaRunning", 1);
        if (File.Exists(PlayerPrefs.GetString("workingDir") + @"/SophiaBrain/storedDatas/isRunning.txt"))
        {
            _startUp.gameObject.SetActive(false);
            _running.gameObject.SetActive(true);
        }
        else
        {
            _error2.gameObject.SetActive(true);
        }
    }

    void running()
    {   
        // SophiaRunning is set to 1 before isRunning.txt is checked, so it stays 1 even when the
        // error panel is shown.
        if (File.Exists(workingDir + @"/SophiaBrain/storedDatas/requestDownlanded.txt"))
        {
            PlayerPrefs.SetInt("SophiaRunning", 1);
            if (File.Exists(PlayerPrefs.GetString("workingDir")+@"/SophiaBrain/storedDatas/isRunning.txt"))
               {
                _startUp.gameObject.SetActive(false);
                _running.gameObject.SetActive(true);
               }
            else
            {
                _error2.gameObject.SetActive(true);
            }
        }
        else
        {
            StartCoroutine(wait7());
        }    
    }
}
