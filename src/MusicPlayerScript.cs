/*
 * Keeps its music source alive across scene loads at volume 0.6 and fades it in EndScene by 0.001
 * per frame, which takes about ten seconds at 60 frames per second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicPlayerScript : MonoBehaviour
{
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        audioSource.volume = 0.6f;
    }

    private void Update()
    {
        if(SceneManager.GetActiveScene().name == "EndScene")
        {
            audioSource.volume -= 0.001f;
        }
    }
}
