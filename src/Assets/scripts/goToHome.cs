using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class goToHome : MonoBehaviour
{
    public Button home;
    // Start is called before the first frame update
    void Start()
    {
        home.GetComponent<Button>().onClick.AddListener(go);
    }

    /// <summary>
    /// Returns to the main menu; the scene name must match build settings.
    /// </summary>
    void go()
    {
        SceneManager.LoadScene("Sophia's menu");
    }
}
