using UnityEngine;

/// <summary> A short message over the screen while the game talks to the server. </summary>
public class Toast : MonoBehaviour
{
	public enum Type { LOADING, SAVING, NO_CONNECTION }

	static private Toast instance = null;

	public UILabel label;

	static public Toast Instance
	{
		get {
			if(instance == null)
			{
				instance = GameObject.Find("Toast").GetComponent<Toast>();
			}

			return instance;
		}
	}

	public void Show(Type type)
	{
		label.text = type == Type.LOADING ? "LOADING..." : type == Type.SAVING ? "SAVING..." : "NO CONNECTION";
		label.gameObject.SetActive(true);
	}

	public void Hide()
	{
		label.gameObject.SetActive(false);
	}
}
