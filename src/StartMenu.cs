/*
 * Menu behaviour: the theme plays once at 0.3 volume on start, and StartGame stops the audio
 * source and loads the game scene in place of the menu. Both helpers add an AudioSource if the
 * object has none.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

class StartMenu : MonoBehaviour
{
    public AudioClip themeSong;
    public void Start() {
        StartMusic();
    }

    public void StartGame() {
        StopMusic();
        SceneManager.LoadScene("game", LoadSceneMode.Single);
    }

    private void StartMusic() {
        var audioSource = GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.PlayOneShot(themeSong, 0.3f);
    }

    private void StopMusic() {
        var audioSource = GetComponent<AudioSource>();
        if (audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.Stop();
    }
}
