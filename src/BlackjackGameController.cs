/*
 * Runs a blackjack round for several player hands against one dealer hand, using coroutines
 * started from the bottom panel's buttons. deal() takes the stakes, deals two cards to each hand,
 * handles insurance and naturals, then passes control to the first live hand. hit, stand, split
 * and doubleup act on currentDeck and move through playerDecks with nextDeckInPlay. When no hand
 * is left to play, stand() plays the dealer and settles, and resetGame restores the table. Payouts
 * go straight to Player.Instance.Balance and are committed after each settled hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlackjackGameController : GameBase
{
	/// <summary>
	/// Seconds between dealing steps; longer pauses are multiples of it.
	/// </summary>
	private static readonly float DEAL_TIME = 0.6f;

	private CardRandomizer cardRandomizer;
	/// <summary>
	/// One stake per primary hand, indexed by that hand's DeckIndex and summed into totalBets.
	/// </summary>
	private int[] bets;
	private int totalBets;
	/// <summary>
	/// Cursor into playerDecks; after nextDeckInPlay succeeds it points one past currentDeck.
	/// </summary>
	private int currentDeckIndex;
	private BlackjackPlayerDeckController currentDeck;
	private List<BlackjackPlayerDeckController> playerDecks;

	public BlackjackBottomPanelController bottomPanel;
	/// <summary>
	/// Even entries are the primary hands; each odd entry is the spare slot that the hand before it
	/// splits into.
	/// </summary>
	public BlackjackPlayerDeckController[] playerDeckInitial;
	public BlackjackCasinoDeckController casinoDeck;
	public GameObject winContainer;

	public override void Setup(int i)
	{
		Debug.Log (i);
	}

	void OnEnable()
	{
		base.OnEnable();

		bottomPanel.Setup();
		bottomPanel.DealClick 	+= (sender, args) => StartCoroutine(deal());
		bottomPanel.HitClick 	+= (sender, args) => StartCoroutine(hit());
		bottomPanel.StandClick 	+= (sender, args) => StartCoroutine(stand());
		bottomPanel.SplitClick 	+= (sender, args) => StartCoroutine(split());
		bottomPanel.DoubleClick += (sender, args) => StartCoroutine(doubleup());

		// Zeroed before any Setup so the primary hands get DeckIndex 0, 1, 2 and so on, matching
		// the bets slots.
		BlackjackPlayerDeckController.decksCount = 0;
		playerDecks = new List<BlackjackPlayerDeckController>();
		for(int i = 0; i < playerDeckInitial.Length; ++i)
		{
			var ctr = playerDeckInitial[i];
			// Only even slots start in play; odd slots stay hidden until a split.
			if( (i & 1) == 0)
			{
				playerDecks.Add (ctr);
				ctr.gameObject.transform.localScale = Vector3.one;
			}
			else
				ctr.gameObject.SetActive(false);
		}

		foreach(var deck in playerDecks)
		{
			// Setup runs before the handler is attached, so the Reset inside Setup fires
			// OnBetChange with no listener while bets is still null.
			deck.Setup();
			deck.OnBetChange += (int bet, int index) => 
				{
					bets[index] = bet;
					totalBets = bets.Sum();

					// Deal is enabled only when the stakes total more than zero and fit the
					// balance; e.g. stakes of 500 and 100 against a balance of 550 disable it.
					bottomPanel.SetDealHitActive(true);
					if(totalBets > Player.Instance.Balance || totalBets == 0)
						bottomPanel.SetDealHitActive(false);
				};
		}

		casinoDeck.Setup();

		cardRandomizer = new CardRandomizer();
		// Half the slot count, so one entry per primary hand.
		bets = new int[playerDeckInitial.Length / 2];

		totalBets = 0;
		currentDeckIndex = 0;
		currentDeck = null;
	}

	void OnDisable()
	{
		bottomPanel.CleanUp();
		foreach(var deck in playerDecks)
			deck.CleanUp();

		casinoDeck.CleanUp();
		winContainer.SetActive(false);

		cardRandomizer = null;
		bets = null;

		base.OnDisable();
	}

	System.Collections.IEnumerator deal()
	{
		//deal first hand
		Player.Instance.Balance -= totalBets;
		// The stakes have just been taken from the balance; betting buttons stay locked for the
		// round.
		foreach(var deck in playerDecks)
			deck.ToggleBetButtons(false);

		// Only the dealer's first card is dealt with the flag set; FlipCard(0) turns it later.
		var flipped = true;
		bottomPanel.SetDealHitActive(false);
		// Two passes, each dealing to the dealer first and then to every live hand in order.
		for(int i = 0; i < 2; ++i)
		{
			casinoDeck.DealCard(cardRandomizer, flipped);
			flipped = false;
			yield return new WaitForSeconds(DEAL_TIME);

			foreach(var deck in playerDecks)
			{
				if(!deck.InPlay()) continue;

				deck.SetActive(true);
				deck.DealCard(cardRandomizer);
				yield return new WaitForSeconds(DEAL_TIME);
				deck.SetActive(false);
			}
		}

		//if insurance is available
		if(casinoDeck.InsuranceAvailable())
		{
			// Counts prompts still waiting for an answer.
			var finishedCounter = 0;
			var totalInsurance = 0.0f;
			foreach(var deck in playerDecks)
			{
				// Hands that cannot cover half their bet are never asked.
				if(!deck.InPlay() || !deck.CanInsure(Player.Instance.Balance)) continue;

				// The coroutine runs up to its first wait before this call returns, so the handler
				// below is attached before any answer can be raised.
				StartCoroutine(deck.AskForInsurance(Player.Instance.Balance));
				++finishedCounter;
				deck.OnInsuranceChange += (float insurance, int index) =>
				{
					// Each answer lowers the balance left for the other hands. A hand that can no
					// longer afford its insurance has its prompt closed and counted here, because
					// HideInsuranceWindow ends AskForInsurance without raising this event. E.g.
					// balance 80 and two hands betting 100: the first insures 50, leaving 30, so
					// the second prompt closes and the counter goes from 2 to 0.
					totalInsurance += insurance;
					--finishedCounter;
					foreach(var d in playerDecks)
					{
						if(d.InPlay() && !d.CanInsure(Player.Instance.Balance - totalInsurance) && d.DeckIndex != index)
						{
							// Only a prompt still open is closed and counted; a hand that answered or was
							// never asked is not counted again.
							if(!d.Insured && d.insuranceContainer.activeSelf)
							{
								d.HideInsuranceWindow();
								--finishedCounter;
							}
						}
					}
				};
			}

			// Polls once per frame until every prompt is answered or closed.
			while(finishedCounter > 0)
				yield return new WaitForSeconds(Time.deltaTime);

			yield return new WaitForSeconds(DEAL_TIME * 3);
		}

		// Dealer natural: the first dealer card is flipped and every live hand settles at once.
		if(casinoDeck.Points == 21)
		{
			yield return StartCoroutine(casinoDeck.FlipCard(0));
			foreach(var deck in playerDecks)
			{
				if(!deck.InPlay()) continue;

				deck.SetActive(true);
				var win = 0.0f;
				// A player natural against the dealer's returns only the stake.
				if(deck.Points == 21)
					win = deck.Bet;

				Player.Instance.Balance += win;
				Player.Instance.AddPoints(deck.Bet, win);
				//if blackjack give back insurance bet 2 times
				Player.Instance.Balance += 2 * deck.Insurance;
				Player.Instance.CommitToCloud();

				deck.SetWin(win);

				yield return new WaitForSeconds(DEAL_TIME * 2);

				deck.SetActive(false);
			}

			yield return new WaitForSeconds(DEAL_TIME * 5);
			resetGame();
			yield break;
		}

		// No dealer natural, so insurance is lost and player naturals pay 3:2 plus the stake; e.g.
		// a bet of 100 returns 250.
		foreach(var deck in playerDecks)
		{
			if(!deck.InPlay()) continue;

			//insurance
			var insurance = deck.Insurance;
			// Insurance was not deducted when it was taken, so it is charged here.
			Player.Instance.Balance -= insurance;
			deck.ClearInsurance();

			//get result of the game
			if(deck.Points == 21)
			{
				deck.SetActive(true);
				var win = 1.5f * deck.Bet + deck.Bet;

				Player.Instance.Balance += win;
				Player.Instance.AddPoints(deck.Bet, win);
				Player.Instance.CommitToCloud();

				deck.SetWin(win);
				yield return new WaitForSeconds(DEAL_TIME * 2);

				deck.SetActive(false);
			}
		}

		// When every hand ended on a natural, nothing is left to play and the round resets without
		// the dealer drawing.
		if(allDecksDone())
		{
			yield return new WaitForSeconds(DEAL_TIME * 5);
			resetGame();
			yield break;
		}
		
		nextDeckInPlay();

		currentDeck.SetActive(true);
		bottomPanel.SetDealHitActive(true);
		bottomPanel.ToggleHitDeal(true);
		bottomPanel.SetStandActive(true);
		
		if(currentDeck.CanDouble(Player.Instance.Balance))
			bottomPanel.SetDoubleActive(true);

		if(currentDeck.CanSplit(Player.Instance.Balance))
			bottomPanel.SetSplitActive(true);
	}

	System.Collections.IEnumerator hit()
	{
		bottomPanel.SetStandActive(false);
		bottomPanel.SetDealHitActive(false);
		bottomPanel.SetDoubleActive(false);
		bottomPanel.SetSplitActive(false);

		currentDeck.DealCard(cardRandomizer);
		yield return new WaitForSeconds(DEAL_TIME);

		// Reaching 21 or more ends the hand: 21 returns the stake plus even money (a bet of 100
		// returns 200), and a bust returns nothing. SetWin also takes the hand out of play.
		if(currentDeck.Points > 21 || currentDeck.Points == 21)
		{
			var win = 0.0f;
			if(currentDeck.Points == 21)
				win = currentDeck.Bet * 2;

			Player.Instance.Balance += win;
			Player.Instance.AddPoints(currentDeck.Bet, win);
			Player.Instance.CommitToCloud();

			currentDeck.SetWin(win);
			currentDeck.SetActive(false);

			// With no hand left to play, the round resets at once if every hand is settled;
			// otherwise stand() also finds no next hand and plays the dealer.
			if(!nextDeckInPlay())
			{
				if(allDecksDone())
				{
					yield return new WaitForSeconds(DEAL_TIME * 3);
					resetGame();
					yield break;
				}
				yield return StartCoroutine(stand());
				yield break;
			}

			yield return new WaitForSeconds(DEAL_TIME * 2);
			if(currentDeck.CanDouble(Player.Instance.Balance))
				bottomPanel.SetDoubleActive(true);

			if(currentDeck.CanSplit(Player.Instance.Balance))
				bottomPanel.SetSplitActive(true);

			currentDeck.SetActive(true);
		}

		// Reached both when the hand continues and after moving to the next hand.
		bottomPanel.SetStandActive(true);
		bottomPanel.SetDealHitActive(true);
	}

	System.Collections.IEnumerator stand()
	{
		currentDeck.SetActive(false);
		bottomPanel.SetDoubleActive(false);
		bottomPanel.SetSplitActive(false);

		// When no hand is left, the dealer plays and every hand still in play is settled.
		if(!nextDeckInPlay())
		{
			bottomPanel.SetStandActive(false);
			bottomPanel.SetDealHitActive(false);

			yield return StartCoroutine(casinoDeck.FlipCard(0));
			yield return new WaitForSeconds(DEAL_TIME);

			// The dealer draws until reaching at least 17, so it stands on any 17.
			while(casinoDeck.Points < 17)
			{
				casinoDeck.DealCard(cardRandomizer);
				yield return new WaitForSeconds(DEAL_TIME);
			}

			yield return new WaitForSeconds(DEAL_TIME);
			foreach(var deck in playerDecks)
			{
				if(!deck.InPlay()) continue;

				deck.SetActive(true);

				var win = 0.0f;
				// Busted hands are already out of play. Beating the dealer, or a dealer bust,
				// returns twice the stake and a tie returns the stake; e.g. a bet of 100 holding
				// 19 against 18 returns 200.
				if(deck.Points > casinoDeck.Points || casinoDeck.Points > 21)
					win = 2 * deck.Bet;
				else if(deck.Points == casinoDeck.Points)
					win = deck.Bet;

				Player.Instance.Balance += win;
				Player.Instance.AddPoints(deck.Bet, win);
				Player.Instance.CommitToCloud();

				deck.SetWin(win);
				yield return new WaitForSeconds(DEAL_TIME * 2);

				deck.SetActive(false);
			}

			yield return new WaitForSeconds(DEAL_TIME * 3);
			resetGame();
			yield break;
		}

		if(currentDeck.CanDouble(Player.Instance.Balance))
			bottomPanel.SetDoubleActive(true);

		if(currentDeck.CanSplit(Player.Instance.Balance))
			bottomPanel.SetSplitActive(true);

		currentDeck.SetActive(true);
	}

	System.Collections.IEnumerator split()
	{
		bottomPanel.SetSplitActive(false);

		// index is the position in the live list; index2 locates the spare slot directly after
		// this hand in playerDeckInitial.
		var index = playerDecks.IndexOf(currentDeck);
		var index2 = playerDeckInitial.ToList().IndexOf(currentDeck);
		var newDeck = playerDeckInitial[index2 + 1];

		// The second hand needs a matching stake.
		Player.Instance.Balance -= currentDeck.Bet;
		// Inserting directly after the current hand places it under the cursor, so nextDeckInPlay
		// reaches it next.
		playerDecks.Insert(index + 1, newDeck);
		currentDeck.Split(newDeck);
		currentDeck.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		bottomPanel.SetDoubleActive(false);
		bottomPanel.SetSplitActive(false);
		bottomPanel.SetStandActive(false);
		bottomPanel.SetDealHitActive(false);

		newDeck.gameObject.SetActive(true);
		yield return new WaitForSeconds(DEAL_TIME);

		// Each half gets one new card, and the current hand keeps play.
		currentDeck.DealCard(cardRandomizer);
		yield return new WaitForSeconds(DEAL_TIME);

		newDeck.DealCard(cardRandomizer);

		bottomPanel.SetStandActive(true);
		bottomPanel.SetDealHitActive(true);

		if(currentDeck.CanDouble(Player.Instance.Balance))
			bottomPanel.SetDoubleActive(true);
	}

	System.Collections.IEnumerator doubleup()
	{
		// A second stake equal to the current bet is charged before Bet doubles.
		Player.Instance.Balance -= currentDeck.Bet;
		currentDeck.BetDouble();

		bottomPanel.SetSplitActive(false);
		bottomPanel.SetStandActive(false);
		bottomPanel.SetDealHitActive(false);
		bottomPanel.SetDoubleActive(false);

		currentDeck.DealCard(cardRandomizer);
		yield return new WaitForSeconds(DEAL_TIME);

		// The hand gets exactly one card and then ends in every branch.
		if(currentDeck.Points == 21 || currentDeck.Points > 21)
		{
			var win = 0.0f;
			// A doubled 21 is no natural: it pays even money on the doubled stake, as a hit to 21.
			if(currentDeck.Points == 21)
				win = currentDeck.Bet * 2;

			Player.Instance.Balance += win;
			Player.Instance.AddPoints(currentDeck.Bet, win);
			Player.Instance.CommitToCloud();

			currentDeck.SetWin(win);
			currentDeck.SetActive(false);

			if(!nextDeckInPlay())
			{
				if(allDecksDone())
				{
					yield return new WaitForSeconds(DEAL_TIME * 3);
					resetGame();
					yield break;
				}
				yield return StartCoroutine(stand());
				yield break;
			}

			yield return new WaitForSeconds(DEAL_TIME * 2);
			if(currentDeck.CanDouble(Player.Instance.Balance))
				bottomPanel.SetDoubleActive(true);

			if(currentDeck.CanSplit(Player.Instance.Balance))
				bottomPanel.SetSplitActive(true);

			currentDeck.SetActive(true);
		}
		else
		{
			// A hand under 21 stays in play for the dealer comparison in stand().
			currentDeck.SetActive(false);
			if(!nextDeckInPlay())
			{
				yield return StartCoroutine(stand());
				yield break;
			}

			currentDeck.SetActive(true);
			if(currentDeck.CanDouble(Player.Instance.Balance))
				bottomPanel.SetDoubleActive(true);

			if(currentDeck.CanSplit(Player.Instance.Balance))
				bottomPanel.SetSplitActive(true);

		}

		bottomPanel.SetStandActive(true);
		bottomPanel.SetDealHitActive(true);
	}

	void resetGame()
	{
		// Each hand's Reset below fires OnBetChange with its kept Bet, so bets, totalBets and the
		// deal button are recomputed after this zeroing.
		totalBets = 0;
		currentDeckIndex = 0;

		bottomPanel.Reset();
		casinoDeck.Reset();

		playerDecks.Clear();
		for(int i = 0; i < playerDeckInitial.Length; ++i)
		{
			var ctr = playerDeckInitial[i];
			if( (i & 1) == 0)
			{
				playerDecks.Add (ctr);
				ctr.gameObject.transform.localScale = Vector3.one;
				ctr.Reset();
			}
			else
			{
				// Split slots lose their cards and are hidden; even slots are rebuilt as the live
				// list.
				ctr.ClearSplit();
				ctr.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Moves the cursor to the next hand still in play and makes it currentDeck; once past the end
	/// it returns false and leaves currentDeck unchanged.
	/// </summary>
	bool nextDeckInPlay()
	{
		while(currentDeckIndex < playerDecks.Count)
		{
			var deck = playerDecks[currentDeckIndex];
			if(deck.InPlay())
			{
				currentDeck = deck;
				++currentDeckIndex;
				return true;
			}

			++currentDeckIndex;
		}

		return false;
	}

	/// <summary>
	/// True when no hand is in play, including when the list is empty.
	/// </summary>
	bool allDecksDone()
	{
		var allDone = true;
		foreach(var deck in playerDecks)
			if(deck.InPlay()) allDone = false;

		return allDone;
	}
}
