/*
 * Shows the tutorial overlay until the exit button is clicked; that sets the tutorial pref to 1,
 * so the overlay stays hidden on later starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutorial : MonoBehaviour
{
    public Button exit_button;
    public GameObject every;
    int isTutorial;
    // Start is called before the first frame update
    void Start()
    {
        isTutorial = PlayerPrefs.GetInt("tutorial", 0);
        if(isTutorial == 0)
        {
            every.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Removing before adding keeps a single cancel listener even though this runs every frame.
        if(isTutorial == 0)
        {
            exit_button.GetComponent<Button>().onClick.RemoveListener(cancel);
            exit_button.GetComponent<Button>().onClick.AddListener(cancel);
        }
    }

    void cancel()
    {
        every.gameObject.SetActive(false);
        PlayerPrefs.SetInt("tutorial", 1);   
    }
}
