/*
 * Finds the object named TopPanel on first use of Instance and caches it; Awake adds
 * BackButtonClick to backButton, which raises OnBackButtonClick for subscribers, and the two text
 * properties format the player's balance and level for bound labels.
 */
using System;
using UnityEngine;

/// <summary> The bar over each screen: balance, level and the back button. </summary>
public class TopPanel : MonoBehaviour
{
	static private TopPanel instance = null;

	public UIButton backButton;

	public event EventHandler OnBackButtonClick;

	static public TopPanel Instance
	{
		get {
			if(instance == null)
			{
				instance = GameObject.Find("TopPanel").GetComponent<TopPanel>();
			}

			return instance;
		}
	}

	private void Awake()
	{
		backButton.onClick.Add(new EventDelegate(BackButtonClick));
	}

	public string BalanceText { get { return "$" + Player.Instance.Balance; } }

	public string LevelText { get { return "LEVEL " + Player.Instance.Level; } }

	public void BackButtonClick()
	{
		if(OnBackButtonClick != null) OnBackButtonClick(this, EventArgs.Empty);
	}
}
