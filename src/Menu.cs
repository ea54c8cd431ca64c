using UnityEngine;

/// <summary> The menu: logs the player in and opens the games. </summary>
public class Menu : MonoBehaviour
{
	public GameObject dailyBonus;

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
			() => Debug.Log("4-hour bonus ready"),
			() => Debug.Log("12-hour bonus ready"),
			() => dailyBonus.SetActive(true));
	}

	public void LoadGame(string scene)
	{
		Application.LoadLevel(scene);
	}
}
