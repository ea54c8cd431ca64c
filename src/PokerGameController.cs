/*
 * Runs one round of draw poker. PrepareDeal takes the bet from the balance, draws a new hand and
 * animates it. Deal replaces the positions marked in the deck panel and scores the hand as
 * RanksChecker's multiplier times the bet. It then credits and saves the win, and shows the hand's
 * name for a while when it pays.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class PokerGameController : GameBase
{
	private int bet;
	
	public RanksChecker rankChecker;
	
	private CardRandomizer cardRandomizer;
	
	private List<Card> deck;
	
	public UnityEngine.GameObject winContainer;
	
	public UILabel winLabel;
	
	public BottomPanelController bottomPanel;

	public DeckPanelController deckPanel;
	
	public int Win { get; private set;}
	
	public override void Setup(int i)
	{
		Debug.Log(i);
	}
	
	
	void OnEnable()
	{
		base.OnEnable();
		deck = new List<Card>(5);
		bottomPanel.Setup(this, Player.Instance);
		deckPanel.Setup();
		cardRandomizer = new CardRandomizer();
		rankChecker = new RanksChecker();
		
	}
	
	void OnDisable()
	{
		bottomPanel.Cleanup();
		deckPanel.Cleanup();
		cardRandomizer = null;
		deck = null;
		base.OnDisable();
	}

	public IEnumerator PrepareDeal(int bet)
	{
		this.bet = bet;
		// The stake is taken out at the start; Deal adds any win back.
		Player.Instance.Balance -= bet;
		deck = cardRandomizer.NewDeck();		
		yield return StartCoroutine(deckPanel.PrepareDeal(deck));		
	}
	
	public IEnumerator Deal()
	{
		BitArray bits = deckPanel.SelectedCards;
		
		for(int i = 0; i < deck.Capacity; ++i)
		{
			// Marked positions get a new card, and NewCard receives the current hand.
			if(bits[i])
				deck[i] = cardRandomizer.NewCard(deck);
		}
		
		yield return StartCoroutine(deckPanel.Deal(deck));		
		
		string win = String.Empty;
		
		// The multiplier scales the bet; a full house returns 9, so a bet of 10 wins 90.
		Win = rankChecker.Check(deck, out win) * bet;
		bottomPanel.SetWin(Win);
		
		Player.Instance.Balance += Win;
		Player.Instance.AddPoints(bet, Win);
		Player.Instance.CommitToCloud();
		
		if(Win > 0)
		{
			yield return StartCoroutine(showResult(win));
		}
		
		// Waits before clearing the highlights so the final hand stays visible.
		yield return new WaitForSeconds(1.0f);
		deckPanel.ClearSelection();
	}
	
	private IEnumerator showResult(string text)
	{
		yield return new WaitForSeconds(1.0f);
		winLabel.text = text;
		winContainer.SetActive(true);
		yield return new WaitForSeconds(3.0f);
		winContainer.SetActive(false);
		bottomPanel.SetWin(0);
	}
}
