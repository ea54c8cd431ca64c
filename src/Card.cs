/*
 * An immutable card made of a suit and a rank. Equality compares suit and rank, so List.Contains
 * finds a duplicate even in a separate instance. ImageName joins both names in lower case; e.g.
 * HEART and ACE give "heartace".
 */
using System;
using UnityEngine;

public class Card
{
	public enum Suits {HEART, CLUB, DIAMOND, SPADE}
	public enum Ranks {TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE, TEN, JACK, QUEEN, KING, ACE}

	public Suits Suit { get; private set;}
	public Ranks Rank { get; private set;}
	public string ImageName { get { return Suit.ToString().ToLower() + Rank.ToString().ToLower(); } }

	public Card (Card.Suits suit, Card.Ranks rank)
	{
		Suit = suit;
		Rank = rank;
	}

	#region GENERATED_CODE

	public override bool Equals(System.Object obj)
	{
		if(obj == null) return false;

		if( System.Object.ReferenceEquals(this, obj) ) return true;

		if (obj.GetType() != typeof(Card)) return false;

		var c = (Card)obj;
		return Suit == c.Suit && Rank == c.Rank;
	}

	public override int GetHashCode()
	{
		return Suit.GetHashCode() ^ Rank.GetHashCode();
	}

	public override string ToString ()
	{
		return string.Format ("[Card: Suit={0}, Rank={1}, ImageName={2}]", Suit, Rank, ImageName);
	}

	#endregion
}
