/*
 * Immutable bundle of one spin's outcome: the symbol grid, the base payback, the paying groups,
 * scatter positions and an optional bonus group.
 */
using System.Collections.Generic;

public class SpinResult{

	public SpinResult (List<List<Symbol>> reel, int payback, List<PayingGroup> payingGroups, List<ReelPosition> scatterPosition, PayingGroup bonusPosition)
	{

        this.Reel = reel;

        this.Payback = payback;

        this.PayingGroups = payingGroups;

        this.ScatterPosition = scatterPosition;

        this.BonusPosition = bonusPosition;
	}

    public List<List<Symbol>> Reel { get; private set; }

    /// <summary>
    /// Payback before bet scaling; the controller multiplies it by the bet and divides by 25.
    /// </summary>
    public int Payback { get; private set; }

    public List<PayingGroup> PayingGroups { get; private set; }

    public List<ReelPosition> ScatterPosition { get; private set; }

    /// <summary>
    /// Null when the spin triggers no bonus game.
    /// </summary>
    public PayingGroup BonusPosition { get; private set; }


}
