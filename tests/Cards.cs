using System.Collections.Generic;
using System.Linq;

/// <summary>Cards written as "AH KD TC 9S": rank (2-9, T, J, Q, K, A) then suit (H, C, D, S).</summary>
public static class Cards
{
    public static List<Card> Parse(string hand)
    {
        return hand.Split(' ').Select(c => new Card(
            (Card.Suits)"HCDS".IndexOf(c[1]),
            (Card.Ranks)"23456789TJQKA".IndexOf(c[0]))).ToList();
    }
}
