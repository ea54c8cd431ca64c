using System;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// Returns the payout multiplier for a five-card hand and the name of the hand in win, or 0 with an
/// empty name.
/// </summary>
public class RanksChecker
{
	public int Check(List<Card> deck, out string win)
	{
		List<Card> d =
			new List<Card> (deck)
				.OrderByDescending(c => c.Rank)
				.ToList();
		
		Card.Ranks r = Card.Ranks.ACE;
		int i = 0;
				
		// check straight / straight flush / royal flush
		if(
			d.GroupBy(c => c.Suit).ToList().Count == 1	 // Flush	
			)
		{
			// royal
			r = Card.Ranks.ACE;
			
			// Sorted high to low, a royal flush must run ACE, KING, QUEEN, and so on down with no
			// gaps.
			for(i = 0; i < d.Count; ++i)
			{
				if(r != d[i].Rank) break;
				r--;
			}
			
			if(i == d.Count)	// this is a ROYAL!
			{
				win = "ROYAL FLUSH";
				return 250;
			}
			
			
			// straight
			for(i = 0; i < d.Count - 1; ++i)
			{
				// A gap larger than one or a repeated rank breaks the run; an ace also runs low,
				// before a five (A 5 4 3 2).
				if(
					(d[i + 1].Rank < d[i].Rank - 1 && !(i == 0 && d[0].Rank == Card.Ranks.ACE && d[1].Rank == Card.Ranks.FIVE)) || 
					(d[i + 1].Rank == d[i].Rank )
					) break;
			}
			
			if(i == d.Count - 1)	// this is a STRAIGHT
			{
				win = "STRAIGHT FLUSH";
				return 50;
			}
		}
		
		// A single group of four cards is four of a kind; it is checked before the two-group test
		// because four plus one also makes two groups.
		if(
			d
				.GroupBy(c => c.Rank)
					.Where
					(
						g => g.ToList().Count == 4
					)
						.ToList()
							.Count == 1
			)
		{
			win = "FOUR OF A KIND";
			return 25;
		}
		
		//full house		
		if(
			d
				.GroupBy(c => c.Rank)
					.ToList()
						.Count == 2
			)
		{
			win = "FULL HOUSE";
			return 9;
		}
		
		// check flush		
		if(d.GroupBy (c => c.Suit).ToList().Count == 1)
		{
			win = "FLUSH";
			return 6;
		}
		
		// check straight
		for(i = 0; i < d.Count - 1; ++i)
		{
			if(
				(d[i + 1].Rank < d[i].Rank - 1 && !(i == 0 && d[0].Rank == Card.Ranks.ACE && d[1].Rank == Card.Ranks.FIVE)) || 
				(d[i + 1].Rank == d[i].Rank )
				) break;
		}
		
		if(i == d.Count - 1)	// this is a STRAIGHT
		{
			win = "STRAIGHT";
			return 4;
		}		
		
		
		if(
			d
				.GroupBy(c => c.Rank)
					.Where
					(
						g => g.ToList().Count == 3
					)
						.ToList()
							.Count == 1
			)
		{
			win = "THREE OF A KIND";
			return 3;
		}
		
		
		if(
			d
				.GroupBy(c => c.Rank)
					.ToList()
						.Count == 3
			)
		{
			win = "TWO PAIRS";
			return 2;
		}
		
		// Only a pair of jacks, queens, kings or aces pays; lower pairs get 0.
		if(
			d
				.Where(
					c => (c.Rank == Card.Ranks.ACE) || 
							 (c.Rank == Card.Ranks.KING) || 
							 (c.Rank == Card.Ranks.QUEEN) || 
							 (c.Rank == Card.Ranks.JACK)
					)
					.GroupBy(c => c.Rank)
						.Where(
						g => g.ToList().Count == 2
					)
						.ToList()
							.Count == 1
			)
		{
			win = "JACKS OR BETTER";
			return 1;
		}
		
		win = String.Empty;
		return 0;
	}
}
