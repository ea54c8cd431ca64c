/*
 * Runs a double-or-nothing gamble on a prior win. A color guess pays twice the bet and a suit
 * guess four times it, against a random suit from 0 to 3. A right guess raises bet to that amount
 * and play continues; a wrong one zeroes everything and calls Back. Back returns the current bet
 * through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DoubleUpGameController : MonoBehaviour
{
	
	private Action<int> callback;
	
	private int bet;
	
	public UnityEngine.GameObject winContainer;
	
	public UISprite winSprite;
	
	
	public string Win2Text
	{
		get
		{
			return "$" + win2.ToString();
		}
	}
	
	public string Win4Text
	{
		get
		{
			return "$" + win4.ToString();
		}
	}
	
	public string BetText
	{
		get
		{
			return "Total Win: " + bet;
		}
	}
	
	int win2;
	int win4;
	
	void Start()
	{

	}
	
	void OnEnable()
	{
		// The bet comes from AddCallback, so that call must come before the panel is enabled.
		win2 = bet*2; 
		win4 = bet*4; 		
		winSprite.gameObject.SetActive(false);
		winContainer.SetActive(false);
	}
	
	public void AddCallback(int bet, Action<int> callback)
	{
		this.callback = callback;
		this.bet = bet;
	}
	
	public void Back()
	{
		
		Advertising.Instance.ShowBanner();
		
		gameObject.SetActive(false);
		
		// Passes the current stake, which is 0 after a lost guess.
		callback(bet);
	}
	
	private void setSprite(int card)
	{

		switch(card)
		{
		case 0:
		// Values outside 1–3 show the same sprite as 0.
		default:
			winSprite.spriteName = "trefl";
			break;
			
		case 1:
			winSprite.spriteName = "serce";
			break;
			
		case 2:
			winSprite.spriteName = "pik";
			break;
			
		case 3:
			winSprite.spriteName = "szalek";
			break;
			
		}
	}
	
	private void addCard(int card)
	{
		
		
		switch(card)
		{
		case 0:
		default:
			DoubleUpGameCards.instance.addCardToStack("trefl");
			break;
			
		case 1:
			DoubleUpGameCards.instance.addCardToStack("serce");
			break;
			
		case 2:
			DoubleUpGameCards.instance.addCardToStack("pik");
			break;
			
		case 3:
			DoubleUpGameCards.instance.addCardToStack("szalek");
			break;	
		}
		
	}

	/// <summary>
	/// For example, a bet of 10 gives win2 20; Win2Red wins on suit 3, so bet becomes 20, win2 40
	/// and win4 80.
	/// </summary>
	public IEnumerator checkWin( int win, params int [] matches)
	{
		int card = randomizeSuit();
		int found = 0;
		
		foreach(int i in matches)
		{
			if(i == card)
			{
				found++;
			}
		}
		
		setSprite(card);
		
		if(found > 0)
		{
			bet = win;
			
			win2 = bet * 2;
			win4 = bet * 4;
			
			winContainer.SetActive(true);
			winSprite.gameObject.SetActive(true);
			yield return new WaitForSeconds(1.0f);
			winSprite.gameObject.SetActive(false);
			winContainer.SetActive(false);
			
			addCard(card);
		}
		else
		{
			win2 = 0;
			win4 = 0;
			bet = 0;
			winContainer.SetActive(true);
			winSprite.gameObject.SetActive(true);
			yield return new WaitForSeconds(1.0f);
			winSprite.gameObject.SetActive(false);
			winContainer.SetActive(false);
			// On a loss the card is still added to the stack before Back returns 0.
			addCard(card);
			Back();
		}
	}
	
	public void Win2Red()
	{	
		// Suits 1 and 3 count as red; Win2Black uses 0 and 2.
		StartCoroutine(checkWin(win2, 1, 3));
	}
	
	public void Win2Black()
	{
		StartCoroutine(checkWin(win2, 0, 2));
	}
	
	public void Win4Club()
	{
		StartCoroutine(checkWin(win4, 0));
	}
	
	public void Win4Heart()
	{
		StartCoroutine(checkWin(win4, 1));	
	}
	
	public void Win4Spade()
	{
		StartCoroutine(checkWin(win4, 2));
	}
	
	public void Win4Diamond()
	{
		StartCoroutine(checkWin(win4, 3));
	}
	
	private int randomizeSuit()
	{
		RandomGenerator randSuit = new RandomGenerator();
		
		// GetInt receives 0 and 3, and the callers treat any other value like 0.
		return randSuit.GetInt(0,3);
	}
	
}
