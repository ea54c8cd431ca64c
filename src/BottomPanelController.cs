/*
 * Drives a poker table's two-step deal. The first Deal press runs PrepareDeal with the chosen bet,
 * the next runs Deal, and presses alternate through prepare. The deal button is enabled only while
 * the player's balance covers the selected bet, so Setup must run first, because that check reads
 * player.
 */
using UnityEngine;
using System.Collections;

public class BottomPanelController : MonoBehaviour
{
	int betIndex = 0;
	int win = 0;
	bool prepare = false;
	Player player;
	PokerGameController gameController;

	public UIButton dealButton;

	readonly int[] bets = new int[] { 1000, 2000, 5000, 10000 };

	public string BetText { get { return bets[betIndex].ToString(); } }
	public string WinText { get { return win.ToString(); } }

	public void Setup(PokerGameController gameController, Player player)
	{
		this.gameController = gameController;
		this.dealButton.isEnabled = true;
		this.player = player;

		betIndex = 0;
		win = 0;
		prepare = true;
		disableButton();
	}

	public void Cleanup()
	{
		player = null;
	}

	public void IncreaseBet()
	{
		betIndex = (betIndex + 1) % bets.Length;
		disableButton();
	}

	public void DecreaseBet()
	{
		betIndex--;
		if(betIndex < 0)
			betIndex = bets.Length - 1;

		disableButton();
	}

	public void Deal()
	{
		StartCoroutine(deal());

		// Winnings are zeroed at the start of each new prepare step.
		if(prepare)
			win = 0;

		// Flipped after the coroutine has already read prepare, since it runs up to its first
		// yield inside StartCoroutine.
		prepare = !prepare;
	}

	public void SetWin(int win)
	{
		this.win = win;
	}

	IEnumerator deal()
	{
		if(prepare)
		{
			dealButton.isEnabled = false;
			yield return StartCoroutine(gameController.PrepareDeal(bets[betIndex]));
			dealButton.isEnabled = true;
		}
		else
		{
			dealButton.isEnabled = false;
			yield return StartCoroutine(gameController.Deal());
			disableButton();
		}
	}

	void disableButton()
	{
		if(player.Balance < bets[betIndex])
		{
			dealButton.isEnabled = false;
		}
		else
		{
			dealButton.isEnabled = true;
		}
	}

}
