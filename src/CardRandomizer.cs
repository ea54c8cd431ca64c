/*
 * Draws random cards not already in a given list, redrawing suit and rank until the card is new,
 * and returns null once the list holds 52. NewDeck builds a five-card hand of distinct cards this
 * way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardRandomizer
{
	private RandomGenerator gen = new RandomGenerator();

	public Card NewCard(List<Card> deck)
	{
		if(deck.Count == 52) return null;
		
		//we get all suits and ranks using reflection
		var suits = (Card.Suits[])Enum.GetValues( typeof(Card.Suits) );
		var ranks = (Card.Ranks[])Enum.GetValues( typeof(Card.Ranks) );
		
		//we get new card 
		var newCard = new Card(suits[gen.GetInt(0,suits.Length - 1)], ranks[gen.GetInt(0,ranks.Length - 1)]);
		while(deck.Contains(newCard))
		{
			newCard = new Card(suits[gen.GetInt(0,suits.Length - 1)], ranks[gen.GetInt(0,ranks.Length - 1)]);
		}
		
		return newCard;
	}

	public List<Card> NewDeck()
	{
		var res = new List<Card>(5);
		for(int i = 0; i < 5; ++i)
		{
			res.Add(NewCard(res));
		}

		return res;
	}

}
