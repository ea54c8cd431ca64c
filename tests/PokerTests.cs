using Xunit;

public class PokerTests
{
    [Theory]
    [InlineData("AH KH QH JH TH", 250, "ROYAL FLUSH")]
    [InlineData("9S KS QS JS TS", 50, "STRAIGHT FLUSH")]
    [InlineData("7H 7C 7D 7S 2H", 25, "FOUR OF A KIND")]
    [InlineData("7H 7C 7D 2S 2H", 9, "FULL HOUSE")]
    [InlineData("2D 9D 5D JD KD", 6, "FLUSH")]
    [InlineData("6H 7C 8D 9S TH", 4, "STRAIGHT")]
    [InlineData("5H 5C 5D 9S KH", 3, "THREE OF A KIND")]
    [InlineData("5H 5C 9D 9S KH", 2, "TWO PAIRS")]
    [InlineData("JH JC 2D 9S 4H", 1, "JACKS OR BETTER")]
    [InlineData("TH TC 2D 9S 4H", 0, "")]
    [InlineData("AH 2C 3D 4S 5H", 0, "")]
    public void RanksCheckerPaysEachHand(string hand, int multiplier, string name)
    {
        string win;
        Assert.Equal(multiplier, new RanksChecker().Check(Cards.Parse(hand), out win));
        Assert.Equal(name, win);
    }
}
