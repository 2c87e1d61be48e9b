using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class goToSettigns : MonoBehaviour
{
    public Button settigns;
    // Start is called before the first frame update
    void Start()
    {
        settigns.GetComponent<Button>().onClick.AddListener(go);
    }

    void go()
    {
        // Setting countine lets booster skip startup on return if Sophia is running.
        PlayerPrefs.SetInt("countine", 1);
        SceneManager.LoadScene("settings");
    }
}
