/*
 * Drives one slot-machine screen. Button handlers change the bet or start a spin. The spin
 * coroutine charges the player, asks SlotsGame for a result, waits for ReelRenderer to animate it,
 * then credits the scaled payback and adds free spins. Auto-spins repeat that same inner spin in a
 * coroutine that waits while pauseAutoSpin is set, which the double-up and bonus games set and
 * their callbacks clear. Win banners run as a separate coroutine that hideSprites can cut short
 * through the shared waitTime and skipSprites fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Parse;

public class SlotsGameController : GameBase
{


    /// <summary>
    /// Static handle, assigned in Start, so it holds whichever instance ran Start last.
    /// </summary>
    public static SlotsGameController Instance;

    private SlotsGame slotsGame;

    public GameObject freeSpinContainer;

    public GameObject bonusGameContainer;

    public GameObject doubleUpGameContainer;

    public GameObject reelRenderer;

    public GameObject payTableContainer;

    public UIButton spinButton;

    public UIButton doubleUpButton;

    public UIButton autoSpinButton;

    public UISprite winInfoSprite;

    /// <summary>
    /// Index into bets; IncreaseBet and DecreaseBet keep bet equal to bets[betIndex].
    /// </summary>
    int betIndex;

    int bet;


    /// <summary>
    /// Free spins still owed; while above zero a spin does not charge the balance and the bet
    /// cannot change.
    /// </summary>
    int freeSpins;

    /// <summary>
    /// Payout of the last spin, replaced by the double-up result once that game reports back;
    /// StartDoubleUpGame stakes this amount.
    /// </summary>
    int win;

    int autoSpins;

    bool spinning;

    /// <summary>
    /// Set while the double-up or bonus game is open; autoSpin polls it each frame before its next
    /// spin and resumes once a callback clears it.
    /// </summary>
    bool pauseAutoSpin;

    /// <summary>
    /// Set by hideSprites to stop printWinSprite from going on to the free-spins banner.
    /// </summary>
    bool skipSprites;

    /// <summary>
    /// Countdown read by waitForSecondsOrPress; zeroing it ends the current banner wait at once.
    /// </summary>
    float waitTime;

    /// <summary>
    /// Counts spin presses; reset to 0 only when an interstitial is shown.
    /// </summary>
    int spinCounter;

    /// <summary>
    /// Bet steps. Payouts are scaled against a base of 25, so the first step pays the raw Payback.
    /// </summary>
    int[] bets = new int[] { 25, 50, 100, 200, 500, 1000, 5000, 10000};

    public override void Setup(int i)
    {
        Debug.Log(i);
    }

    public string FreeSpinsText
    {
        get
        {
            return this.freeSpins.ToString();
        }
    }

    public string AutoSpinsText
    {
        get
        {
            if (this.autoSpins > 0)
            {
                return "AUTOSPINS LEFT: " + this.autoSpins.ToString();
            }
            else
            {
                return "AUTOSPINS";
            }
        }
    }

    public string BetText
    {
        get
        {
            return "$" + bet.ToString();
        }
    }

    public string WinText
    {
        get
        {
            return "$" + win.ToString();
        }
    }

    // Use this for initialization
    void Start()
    {

        Advertising.Instance.RequestBanner();

        // Started by name, so renaming Waitforad breaks this call without a compile error; the
        // banner is shown six seconds after it is requested.
        StartCoroutine("Waitforad");

        Instance = this;

        this.slotsGame = new SlotsGame();
    }

    IEnumerator Waitforad() {
    
        yield return new WaitForSeconds(6);
        Advertising.Instance.ShowBanner();
    }

    void OnEnable()
    {

        if (Advertising.Instance != null)
        {
            Advertising.Instance.RequestInterstitial();
        }

        base.OnEnable();

        this.win = 0;

        this.freeSpins = 0;

        this.autoSpins = 0;

        this.spinButton.GetComponent<UISprite>().spriteName = "spinOn";

        UIButton spinGraphic = this.spinButton.GetComponent<UIButton>();

        spinGraphic.normalSprite = "spinOn";

        spinGraphic.hoverSprite = "spinOn";

        spinGraphic.pressedSprite = "spinOn";

        // Resets to the first step; bet must match bets[betIndex] for the wrap-around below to
        // stay consistent.
        this.betIndex = 0;

        this.bet = 25;

        this.spinning = false;

        this.autoSpinButton.isEnabled = true;

        this.spinButton.isEnabled = true;

        // Runs after the counters are reset, so the funds check sees no free or auto spins.
        disableButtonNoFunds();
    }

    void OnDisable()
    {

        // Ends any banner wait before the containers are hidden.
        hideSprites();

        bonusGameContainer.SetActive(false);

        doubleUpGameContainer.SetActive(false);
        doubleUpButton.gameObject.SetActive(false);
        freeSpinContainer.SetActive(false);
        base.OnDisable();
    }

    public void IncreaseBet()
    {
        // The bet is locked during free spins because their payout is scaled by the current bet.
        if (freeSpins > 0)
        {
            return;
        }
        // Wraps forward: from 10000 the next step is 25.
        betIndex = (betIndex + 1) % bets.Length;
        bet = bets[betIndex];
        disableButtonNoFunds();
    }

    public void DecreaseBet()
    {
        if (freeSpins > 0)
        {
            return;
        }
        betIndex--;
        if (betIndex < 0)
        {
            // Wraps backward: from 25 the next step is 10000.
            betIndex = bets.Length - 1;
        }
        bet = this.bets[betIndex];
        disableButtonNoFunds();
    }

    public void switchPayTable()
    {
        NGUITools.SetActive(this.payTableContainer, !NGUITools.GetActive(this.payTableContainer));
    }


    public void StartSpin()
    {
        this.spinCounter = (this.spinCounter + 1);
        // On the ninth press with Advertising present, the interstitial is shown, the next one
        // requested, the counter reset, and no spin starts; without Advertising the counter keeps
        // growing and every press spins.
        if (this.spinCounter >= 9)
        {
            if (Advertising.Instance != null)
            {
                Advertising.Instance.showInterstitial();
                Advertising.Instance.RequestInterstitial();
                this.spinCounter = 0;
                return;
            }
        }

        // While auto-spinning, the spin button shows "cancelauto". Pressing it zeroes autoSpins,
        // so the autoSpin loop ends at its next check and no manual spin starts; the button stays
        // off until the loop has ended and turns it back on.
        if (this.autoSpins > 0)
        {
            this.autoSpins = 0;
            this.spinButton.isEnabled = false;
            return;
        }

        StartCoroutine(spin());
    }

    public void StartDoubleUpGame()
    {

        if (GPgames.Instance != null)
        {
            GPgames.Instance.reportFirstDoubleGame();
        }

        hideSprites();

        this.doubleUpButton.gameObject.SetActive(false);
        Advertising.Instance.HideBanner();

        // Holds the auto-spin loop until the double-up callback runs.
        this.pauseAutoSpin = true;

        // innerSpin has already credited win, so the callback settles only the difference.
        // Example: win 100 and result 250 adds 150; a result of 0 takes the 100 back out.
        doubleUpGameContainer.gameObject.GetComponent<DoubleUpGameController>().AddCallback(win, delegate(int result)
            {

                if (result > 0)
                {
                    int r = result - win;
                    Player.Instance.Balance += r;
                } else {

                    Player.Instance.Balance -= this.win;
                }
                Player.Instance.CommitToCloud();


                this.win = result;


                // Lets a paused auto-spin loop continue.
                this.pauseAutoSpin = false;

            });

        doubleUpGameContainer.SetActive(true);
    }

    public void OnAutoSpinValueChange()
    {
        int spins = 0;

        UIPopupList popUpList = this.autoSpinButton.gameObject.GetComponent<UIPopupList>();

        // A value that is not a number leaves spins at 0, so no auto-spin starts.
        Int32.TryParse(popUpList.value, out spins);

        this.autoSpins = spins;

        if (spins > 0)
        {
            StartCoroutine(autoSpin());
        }

    }

    /// <summary>
    /// Turns both buttons off when the balance cannot cover the bet and no free or auto spins
    /// remain. Otherwise it turns them on only when no spin is running and no auto-spin is active,
    /// and in every other case leaves them as spin and autoSpin set them.
    /// </summary>
    void disableButtonNoFunds()
    {

        if (Player.Instance.Balance < this.bet && this.freeSpins == 0 && this.autoSpins == 0)
        {
            this.spinButton.isEnabled = false;

            this.autoSpinButton.isEnabled = false;
        } else if (spinning == false && this.autoSpins == 0) {
            this.spinButton.isEnabled = true;
            this.autoSpinButton.isEnabled = true;
        }

    }

    /// <summary>
    /// Manual spin: keeps both buttons off for the whole inner spin so a second spin cannot start
    /// over it.
    /// </summary>
    IEnumerator spin()
    {
        this.spinning = true;

        doubleUpButton.gameObject.SetActive(false);

        this.spinButton.isEnabled = false;
        this.autoSpinButton.isEnabled = false;
       
        yield return StartCoroutine(innerSpin());
        this.spinning = false;

        this.autoSpinButton.isEnabled = true;
        this.spinButton.isEnabled = true;

        disableButtonNoFunds();
    }

    IEnumerator autoSpin()
    {

        // Only the auto-spin button is turned off; the spin button stays live as the cancel
        // control.
        this.autoSpinButton.isEnabled = false;
        this.spinButton.GetComponent<UISprite>().spriteName = "cancelauto";

        UIButton spinGraphic = this.spinButton.GetComponent<UIButton>();

        spinGraphic.normalSprite = "cancelauto";
        spinGraphic.hoverSprite = "cancelauto";
        spinGraphic.pressedSprite = "cancelauto";

        while (this.autoSpins > 0)
        {

            while (this.pauseAutoSpin == true)
            {
                // Polls once per frame until the double-up or bonus callback clears the pause.
                yield return new WaitForSeconds(Time.deltaTime);
            }
            yield return new WaitForSeconds(1.0f);

            doubleUpButton.gameObject.SetActive(false);

            // Decremented before the funds check, so a run stopped for lack of funds still uses up
            // a count.
            this.autoSpins--;

            // Stops when the balance cannot pay the bet and no free spin would cover it.
            if (Player.Instance.Balance < this.bet && this.freeSpins == 0)
            {
                break;
            }

            yield return StartCoroutine(innerSpin());

            yield return new WaitForSeconds(1.0f);
        }

        // Also zeroes the count after a break or a cancel, so disableButtonNoFunds below can turn
        // the spin button back on.
        this.autoSpins = 0;

        this.autoSpinButton.isEnabled = true;
        this.spinButton.GetComponent<UISprite>().spriteName = "spinOn";

        spinGraphic.normalSprite = "spinOn";
        spinGraphic.hoverSprite = "spinOn";
        spinGraphic.pressedSprite = "spinOn";

        disableButtonNoFunds();


        if (Advertising.Instance != null)
        {
            Advertising.Instance.showInterstitial();
            Advertising.Instance.RequestInterstitial();
        }

    }

    IEnumerator innerSpin()
    {
        if (GPgames.Instance != null)
        {
            GPgames.Instance.reportFirstBet();
        }

        hideSprites();

        // Local copy so the charge and the payout scaling use the same bet even if the field
        // changes during the animation.
        int bet = this.bet;

        if (bet == bets[bets.Length - 1] && GPgames.Instance != null)
        {
            GPgames.Instance.reportMaximumBet();
        }


        // Free spins cost nothing. Spin receives the count that includes this spin, so a free spin
        // is dealt as one; the count drops after it.
        if (this.freeSpins <= 0)
        {
            Player.Instance.Balance -= bet;
        }

        win = 0;

        // The count passed in still includes this spin, so the reels are dealt as a free spin.
        SpinResult spinResult = this.slotsGame.Spin(this.freeSpins);

        if (this.freeSpins > 0)
        {
            this.freeSpins--;
        }


        yield return StartCoroutine(this.startSpinning(spinResult));

        // Integer scaling from the base bet of 25. Example: Payback 40 at bet 100 gives 40 * 100 /
        // 25 = 160.
        int payback = spinResult.Payback * bet / 25;

        this.win = payback;

        if (this.win > 0)
        {
            this.doubleUpButton.gameObject.SetActive(true);
        }

        // Credited here before any double-up, which is why the double-up callback only adds or
        // removes the difference.
        Player.Instance.Balance += payback;
        Player.Instance.AddPoints(bet, payback);
        if (GPgames.Instance != null)
        {
            GPgames.Instance.reportBiggestWin(this.win);
        }
        // Not awaited: the banner runs alongside the rest of this method and later spins.
        StartCoroutine(printWinSprite(spinResult));

        // Opens the bonus game and pauses auto-spin before free spins are added.
        startBonusGame(spinResult);

        // Free spins from this spin add to any still owed.
        this.freeSpins += getFreeSpins(spinResult.ScatterPosition);

        if (this.freeSpins > 0)
        {
            this.freeSpinContainer.SetActive(true);

        }
        else
        {
            this.freeSpinContainer.SetActive(false);

        }

    }

    IEnumerator startSpinning(SpinResult result)
    {

        ReelRenderer renderer = this.reelRenderer.GetComponent<ReelRenderer>();

        yield return StartCoroutine(renderer.Spin(result));

    }

    void hideSprites()
    {

        waitTime = 0;
        skipSprites = true;

    }

    /// <summary>
    /// Maps the scatter count to free spins: 3 gives 5, 4 gives 10, 5 gives 20; null or any other
    /// count gives 0.
    /// </summary>
    int getFreeSpins(List<ReelPosition> scatterPosition)
    {

        if (scatterPosition != null)
        {

            switch (scatterPosition.Count)
            {
                case 3:
                    return 5;
                case 4:
                    return 10;
                case 5:
                    return 20;
            }

        }

        return 0;
    }

    /// <summary>
    /// A non-null BonusPosition opens the bonus game; its callback only logs and clears the
    /// auto-spin pause.
    /// </summary>
    void startBonusGame(SpinResult spinResult)
    {
        if (spinResult.BonusPosition != null)
        {

            hideSprites();

            this.pauseAutoSpin = true;

            this.bonusGameContainer.SetActive(true);
            this.bonusGameContainer.gameObject.GetComponent<BonusGameController>().AddCallback(delegate(int result)

                {
                    Debug.Log("BONUS CALLBACK");

                    this.pauseAutoSpin = false;
                });

        }

    }

    IEnumerator printWinSprite(SpinResult spinResult)
    {

        // Each banner stays up two seconds unless hideSprites zeroes waitTime first.
        float screenTime = 2f;
        skipSprites = false;
        this.winInfoSprite.gameObject.SetActive(true);

        // Uses the bet field, which matches the bet innerSpin charged unless it changed during the
        // spin.
        int payback = spinResult.Payback * bet / 25;

        bool five = false;

        bool wall = false;

        // five becomes true if any paying group is five symbols long with no wild.
        foreach (PayingGroup payingGroup in spinResult.PayingGroups)
        {

            if (payingGroup.Count == 5 && payingGroup.WildPositions.Count == 0)
            {
                five = true;
                break;
            }

        }

        // wall stays true only if every paying group meets that test; an empty list leaves it
        // false.
        foreach (PayingGroup payingGroup in spinResult.PayingGroups)
        {

            if (payingGroup.Count == 5 && payingGroup.WildPositions.Count == 0)
            {
                wall = true;
            }
            else
            {
                wall = false;
                break;
            }

        }


        if (wall)
        {
            this.winInfoSprite.spriteName = "hugewin";
            yield return StartCoroutine(waitForSecondsOrPress(screenTime));

        }
        else if (five)
        {
            this.winInfoSprite.spriteName = "5ofakind";
            yield return StartCoroutine(waitForSecondsOrPress(screenTime));

        }
        else if (payback >= this.bet * 2 && payback < this.bet * 4)
        {
            this.winInfoSprite.spriteName = "bigwin";
            yield return StartCoroutine(waitForSecondsOrPress(screenTime));

        }
        else if (payback >= this.bet * 4)
        {
            this.winInfoSprite.spriteName = "megawin";
            yield return StartCoroutine(waitForSecondsOrPress(screenTime));
        }

        // Shown whenever a scatter list came back, unless hideSprites ran during an earlier
        // banner.
        if (spinResult.ScatterPosition != null && skipSprites == false)
        {
            this.winInfoSprite.spriteName = "freespins";
            yield return StartCoroutine(waitForSecondsOrPress(screenTime));
        }

        this.winInfoSprite.gameObject.SetActive(false);

    }

    /// <summary>
    /// Counts waitTime down by each frame's delta; hideSprites zeroing waitTime makes the loop exit
    /// on its next check.
    /// </summary>
    IEnumerator waitForSecondsOrPress(float seconds)
    {
        waitTime = seconds;
        while (waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

}
