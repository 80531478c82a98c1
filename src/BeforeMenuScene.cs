/*
 * Waits a tenth of a second of scaled time after the scene starts, then loads the Menu scene by
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BeforeMenuScene : MonoBehaviour {

    void Start()
    {
        StartCoroutine(WaitAndSwitchToMenu());
    }

    IEnumerator WaitAndSwitchToMenu()
    {
        yield return new WaitForSeconds(0.1f);

        SceneManager.LoadScene("Menu");
    }
}
