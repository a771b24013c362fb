/*
 * On start, loads AppScene asynchronously in single mode, polling at each frame end until it is
 * done, then unloads build index 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{

    void Start() {
        StartCoroutine(LoadAppScene());
    }

    private IEnumerator LoadAppScene() {
        AsyncOperation loader = SceneManager.LoadSceneAsync("AppScene", LoadSceneMode.Single);
        while (!loader.isDone) {
            yield return new WaitForEndOfFrame();
        }
        SceneManager.UnloadScene(0);
    }
}
