/*
 * Startup script: Awake caps the frame rate, keeps the app running in the background and keeps the
 * screen awake. Start waits one second and then loads the menu scene. Quitting is set when the
 * application quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/** Initialization script for the application. */
public class Game : MonoBehaviour
{
	static public bool Quitting = false;
	static public bool Initialized = false;

	private void Awake()
	{
		Application.targetFrameRate = Settings.FPS_LIMIT;
		Application.runInBackground = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    /// <summary>
    /// Resets local position and scale after parenting, so the copy sits at the parent's origin at
    /// unit scale.
    /// </summary>
    public static GameObject CreatePrefab(GameObject prefab, GameObject parent, string prefabName)
    {
        GameObject go = Instantiate(prefab) as GameObject;

        go.name = prefabName;

        go.transform.SetParent(parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        return go;
    }

    private void OnApplicationQuit()
    {
        Quitting = true;
    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1);

        Application.LoadLevel(Settings.MENU_SCENE);
    }
}
