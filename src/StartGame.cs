/*
 * Start-menu button handler that plays a click sound and loads the MainGame scene one second
 * later, which gives the sound time to play before the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour
{
    public AudioSource click;
    public void StartGameButton()
    {
        click.Play();
        StartCoroutine(waitToStart());
    }

    IEnumerator waitToStart()
    {
        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene("MainGame");
    }
}
