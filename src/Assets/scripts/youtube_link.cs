using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class youtube_link : MonoBehaviour
{
    public Button _link;
    // Start is called before the first frame update
    void Start()
    {
        _link.GetComponent<Button>().onClick.AddListener(link);
    }

    /// <summary>
    /// Opens the channel in the system's default browser when the button is clicked.
    /// </summary>
    void link()
    {
        Application.OpenURL("https://www.youtube.com/channel/sophia-example");
    }
}
