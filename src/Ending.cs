/*
 * Ending screen: marks the ending as seen, lets the saved BGM setting switch the music on or off,
 * scrolls the text upward and returns to Floor0 on a key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Ending : MonoBehaviour
{
    public TextMesh text;
    public SaveData saveData;
    private float t;

	void Start ()
    {
        AudioSource source = FindObjectOfType<AudioSource>();
        source.enabled = saveData.IsGameBGM();
        saveData.ShowEnding();
	}
	
	// Update is called once per frame
	void Update ()
    {
        t += Time.deltaTime;
        // Key presses are ignored for the first three seconds, so an early press cannot skip the
        // ending.
        if (t > 3 && Input.anyKeyDown)
        {
            SceneManager.LoadScene("Floor0");
        }

        Vector3 pos = text.transform.position;
        pos.y += Time.deltaTime * 1;
        if (pos.y > 23.8f)
        {
            pos.y = 23.8f;
        }
        text.transform.position = pos;
	}
}
