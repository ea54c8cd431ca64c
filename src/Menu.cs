/*
 * Keeps the shared connection, games-service and advertising objects alive across scene loads,
 * asks ConnectionManager to connect once the menu starts and shows each bonus control from its own
 * callback, and loads a game's scene by name.
 */
using UnityEngine;

/// <summary> The menu: logs the player in and opens the games. </summary>
public class Menu : MonoBehaviour
{
	public GameObject dailyBonus;
	public GameObject fourHourBonus;
	public GameObject twelveHourBonus;

	private void Awake()
	{
		DontDestroyOnLoad(ConnectionManager.Instance.gameObject);
		DontDestroyOnLoad(GPgames.Instance.gameObject);
		DontDestroyOnLoad(Advertising.Instance.gameObject);
	}

	private void Start()
	{
		ConnectionManager.Instance.Connect(
			() => Debug.Log("Connected"),
			() => fourHourBonus.SetActive(true),
			() => twelveHourBonus.SetActive(true),
			() => dailyBonus.SetActive(true));
	}

	public void LoadGame(string scene)
	{
		Application.LoadLevel(scene);
	}
}
