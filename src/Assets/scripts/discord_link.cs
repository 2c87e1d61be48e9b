using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class discord_link : MonoBehaviour
{
    public Button _discord;
    // Start is called before the first frame update
    void Start()
    {
        _discord.GetComponent<Button>().onClick.AddListener(link);
    }

    /// <summary>
    /// Opens the invite in the system's default browser when the button is clicked.
    /// </summary>
    void link()
    {
        Application.OpenURL("https://discord.com/invite/sophia-example");
    }
}
