/*
 * Runs one bingo round against four computer rivals. OnEnable builds a 5×5 card for the player and
 * one card for each rival, and shows the player's card. It then starts a coroutine that draws the
 * game numbers one at a time, every GENERATION_SPEED seconds. Each draw is recorded in a shared
 * bit field and in the bar and map views. Every draw also starts a coroutine per rival that marks
 * the number and later tests that rival's card. The player marks numbers through ToggleNumber and
 * claims with BingoButton. The shared generate flag ends the round: showWin and showLose both
 * clear it, which halts further draws and claims.
 */
using UnityEngine;
using System.Collections;

public class BingoGameController : GameBase
{
    public NumbersBarController numbersBar;
    public NumbersMapController numbersMap;
    public BingoCardController bingoCard;
    public GameObject resultContainer;
    public UILabel winLabel;

    private bool generate;
    /// <summary>
    /// Bit n-1 is set once number n has been drawn; numbers run 1..75, so 75 bits cover them.
    /// </summary>
    private readonly BitArray generatedNumbersBitField = new BitArray( 75 );
    private BingoPlayer bingoPlayer;
    private BingoPlayer[] cpus;

    // speed in second
    private static readonly float GENERATION_SPEED = 3f;

    public override void Setup(int i) {
        Debug.Log(i);
    }

    void OnEnable() {
        base.OnEnable();

        RandomGenerator rand = new RandomGenerator();
        int[,] cardNumbers = generateCardNumbers(rand);
        bingoCard.Setup(cardNumbers);
        numbersMap.Setup();

        // The player's marks are tracked over the same card array that bingoCard displays.
        bingoPlayer = new BingoPlayer("Player", cardNumbers);
        cpus = new BingoPlayer[] { 
            new BingoPlayer("CPU1", generateCardNumbers(rand)),
            new BingoPlayer("CPU2", generateCardNumbers(rand)),
            new BingoPlayer("CPU3", generateCardNumbers(rand)),
            new BingoPlayer("CPU4", generateCardNumbers(rand))
        };
        int[] gameNumber = generateGameNumbers(rand);
        // StartCoroutine runs startRandomizing up to its first yield at once, so generate is
        // already true when OnEnable returns, two seconds before the first draw.
        StartCoroutine(startRandomizing(gameNumber));
    }

    void OnDisable() {
        // Clearing the drawn bits and stopping every coroutine (draw loop, rival checks, result
        // screens) leaves nothing from this round running when OnEnable builds the next one.
        generatedNumbersBitField.SetAll( false );
        generate = true;
        StopAllCoroutines();
        bingoCard.CleanUp();
        numbersBar.CleanUp();
        numbersMap.CleanUp();
        base.OnDisable();
    }

    public bool CheckNumber(int number) {
        // Number n is read at bit n-1, e.g. 75 reads bit 74; a value outside 1..75 is outside the
        // BitArray.
        return generatedNumbersBitField.Get(number - 1);
    }

    public bool ToggleNumber(int number) {
        // Marks are not checked against drawn numbers here; a mark on an undrawn number makes a
        // later BingoButton claim fail in checkPaths.
        return bingoPlayer.ToggleNumber( number );
    }

    public void BingoButton() {
        // The round is over once generate is cleared: a second press pays or loses nothing more.
        if( !generate ) return;
        bool win = checkPaths( bingoPlayer.CardNumbers , generatedNumbersBitField , bingoPlayer.CardNumbersBitField );
        if( win ) {
            StartCoroutine( showWin() );
        } else {
            // -1 because it is Player not CPU
            StartCoroutine( showLose( -1 ) );
        }
    }

    private IEnumerator startRandomizing(int[] gameNumbers) {
        generate = true; 
        yield return new WaitForSeconds( 2 );
        foreach( int number in gameNumbers ) {
            // A result screen clears generate, so the loop stops at the top of the next draw.
            if (!generate) yield break;
            generatedNumbersBitField.Set( number - 1 , true );
            numbersBar.AddNumber( number );
            numbersMap.AddNumber( number );

            // Each draw starts one CPU coroutine per rival, which ends after its one check.
            for( int i = 0 ; i < cpus.Length ; ++i ) {
                StartCoroutine( processCPUS( i , number ) );
            }
            
            yield return new WaitForSeconds( GENERATION_SPEED );
        }
    }

    #region Gameplay

    /// <summary>
    /// The CPU marks the drawn number once, then checks for its win 3 seconds later unless generate
    /// went false; the next draw's coroutine makes the next check.
    /// </summary>
    private IEnumerator processCPUS( int i, int number ) {
        // A rival marks each drawn number whether or not it is on its card; only card cells count
        // when checkPaths tests lines.
        cpus[ i ].ToggleNumber( number );
        if( generate ) {
            yield return new WaitForSeconds( 3f );
            bool win = checkPaths( cpus[ i ].CardNumbers , generatedNumbersBitField , cpus[ i ].CardNumbersBitField );
            if( win ) {
                StartCoroutine( showLose( i ) );
                yield break;
            }
        }
    }

    private IEnumerator showLose( int cpu ) {
        generate = false;
        string winText = "You lose";
        // The player passes -1, so only a rival index adds a name, e.g. index 1 gives "You lose
        // CPU2 wins".
        if( cpu >= 0 ) {
            winText += " " + cpus[ cpu ].Name + " wins";
        }
        winLabel.text = winText;
        resultContainer.SetActive( true );
        yield return new WaitForSeconds( 3 );
        resultContainer.SetActive( false );
        Back();
    }

    private IEnumerator showWin() {
        generate = false;
        Player.Instance.Balance += 1000;
        Player.Instance.AddPoints( 1000 );
        resultContainer.SetActive( true );
        winLabel.text = "You win";
        resultContainer.SetActive( true );
        yield return new WaitForSeconds( 3 );
        resultContainer.SetActive( false );
        Back();
    }
    #endregion

    private int[,] generateCardNumbers( RandomGenerator gen ) {
        // First index i holds five numbers picked from i*15+1..i*15+15, e.g. i=0 takes from 1..15
        // and i=3 from 46..60.
        int[,] res = new int[ 5 , 5 ];

        for( int i = 0 ; i < res.GetLength( 0 ) ; ++i ) {
            // Now we generate all new list with random numbers
            var list = gen.GetListWithNoRepetition( 5 , i * 15 + 1 , i * 15 + 15 );
            for( int j = 0 ; j < res.GetLength( 1 ) ; ++j ) {
                res[ i , j ] = list[ j ];
            }
        }
        // 0 is the lack of number 
        res[ 2 , 2 ] = 0;
        return res;
    }

    private int[] generateGameNumbers(RandomGenerator gen) {
        // Gives the draw order for the whole round: 75 values taken from 1..75.
        return gen.GetListWithNoRepetition( 75 , 1 , 75 ).ToArray();
    }
   
    /// <summary>
    /// Lines count only cells the owner marked; the centre cell holds 0 and is skipped, so a line
    /// through it is complete at four marks.
    /// </summary>
    private bool checkPaths( int[ , ] cardNumbers , BitArray generatedNumbersBits, BitArray cardNumbersBits ) {
        // first we check if all cards numbers exists in generated numbers
        for( int j = 0 ; j < generatedNumbersBits.Length ; ++j ) {
            // Any marked number not yet drawn voids the claim, e.g. marking 7 before 7 is drawn
            // sets bit 6 only in cardNumbersBits.
            if( cardNumbersBits[ j ] && !generatedNumbersBits[ j ] ) return false;
        }

        // Firstly check horizontal cards
        for( int i = 0 ; i < cardNumbers.GetLength( 0 ) ; ++i ) {
            int counter = 0;
            for( int j = 0 ; j < cardNumbers.GetLength(1) ; ++j ) {
                // j - iterates through card elements
                if( cardNumbers[ i , j ] > 0 && cardNumbersBits[ cardNumbers[ i , j ] -1 ] ) counter++;
            }
            // Index 2 contains the zero centre, so it reaches at most four marks.
            if( counter == 5 || i == 2 && counter == 4 ) {
                return true;
            }
        }
        // Then columns
        for( int i = 0 ; i < cardNumbers.GetLength( 0 ) ; ++i ) {
            int counter = 0;
            for( int j = 0 ; j < cardNumbers.GetLength( 1 ) ; ++j ) {
                if( cardNumbers[ j , i ] > 0 && cardNumbersBits[ cardNumbers[ j, i ] - 1 ] ) counter++;
            }
            if( counter == 5 || i == 2 && counter == 4 ) {
                return true;
            }
        }
        // Diagonals
        for( int i = 0 ; i < 2 ; ++i ) {
            int counter = 0;
            for( int j = 0 ; j < 5 ; ++j ) {
                // i=0 walks (0,0) to (4,4) and i=1 walks (0,4) to (4,0); both cross the centre, so
                // four marks complete either.
                int column = i == 0 ? j : 4 - j;
                if( cardNumbers[ j , column ] > 0 && cardNumbersBits[ cardNumbers[ j, column ] - 1 ] ) counter++;
            }
            if( counter == 4 ) return true;
        }
        return false;
    }
}

/// <summary>
/// Holds one card and its marks; CardNumbersBitField is indexed by number-1 over 1..75, not by card
/// cell.
/// </summary>
class BingoPlayer {
    public string Name { get; private set; }
    public int[,] CardNumbers { get; private set; }
    public BitArray CardNumbersBitField { get; private set; }

    public BingoPlayer( string name , int[,] cardNumbers ) {
        Name = name;
        CardNumbers = cardNumbers;
        CardNumbersBitField = new BitArray( 75 );
    }

    /// <summary>
    /// Flips the mark and returns the state before the flip, so true means the number was marked
    /// and is now unmarked.
    /// </summary>
    public bool ToggleNumber( int number ) {
        bool before = CardNumbersBitField.Get( number -1 );
        CardNumbersBitField.Set( number - 1 , !before );
        return before;
    }
}
