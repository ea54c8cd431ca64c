/*
 * Holds one player hand: a bet chosen from a fixed ladder with two buttons, an insurance prompt,
 * and the split and double rules. Bet changes and insurance answers reach the game controller
 * through OnBetChange and OnInsuranceChange, tagged with DeckIndex. The static decksCount hands
 * out DeckIndex values in Setup order and is lowered again in CleanUp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//my cards
public class BlackjackPlayerDeckController : BlackjackDeckController
{
	/// <summary>
	/// Next DeckIndex to hand out; shared by every hand.
	/// </summary>
	public static int decksCount = 0;

	/// <summary>
	/// Bet ladder; index 0 means no bet, which keeps the hand out of play.
	/// </summary>
	static readonly int[] bets = new int[] { 0, 50, 100, 200, 500, 1000, 5000, 10000 };
	int betIndex = 0;
	/// <summary>
	/// Set only on the hand created by a split, which blocks any further split of it.
	/// </summary>
	bool splitted = false;
	bool inPlay = false;
	bool insuranceOpen;
	bool closeInsurance;

	public UILabel insuranceLabel;
	public UILabel insuranceTitleLabel;
	public UILabel betLabel;
	public UILabel betTitleLabel;
	public UILabel winLabel;
	public UILabel winLabelTitle;

	public UIButton increaseButton;
	public UIButton decreaseButton;
	public UIButton insuranceYes;
	public UIButton insuranceNo;

	public UISprite activeIndicator;
	public GameObject insuranceContainer;

	public delegate void OnBetChangeDelegate(int bet, int index);
	public event OnBetChangeDelegate OnBetChange;

	public delegate void OnInsuranceChangeDelegate(float insurance, int index);
	public event OnInsuranceChangeDelegate OnInsuranceChange;

	public float Insurance {
		get { return insurance;}
		private set { insurance = value; insuranceLabel.text = "$" + insurance; }
	}

	float insurance;
	public int Bet {
		get { return bet;}
		private set { bet = value; betLabel.text = "$" + bet;}
	}

	int bet;

	public bool Insured {
		get;
		private set;
	}

	public int DeckIndex {
		get;
		private set;
	}

	public override void Setup ()
	{
		base.Setup ();

		Bet = 0;
		betIndex = 0;
		DeckIndex = decksCount++;
		increaseButton.onClick.Add(new EventDelegate( () => {
			// Stepping wraps: up from 10000 goes to 0, and down from 0 goes to 10000.
			betIndex = (betIndex + 1) % bets.Length;
			Bet = bets[betIndex];
			if(OnBetChange != null)
				OnBetChange.Invoke(Bet, DeckIndex);
			// Any nonzero bet puts the hand in play.
			inPlay = bet > 0;
		}));

		decreaseButton.onClick.Add(new EventDelegate( () => {
			betIndex--;
			if(betIndex < 0)
				betIndex = bets.Length - 1;
			Bet = bets[betIndex];
			if(OnBetChange != null)
				OnBetChange.Invoke(Bet, DeckIndex);
			inPlay = bet > 0;
		}));

		insuranceYes.onClick.Add(new EventDelegate( () => {
			insuranceOpen = false;
			Insured = true;
		}));

		insuranceNo.onClick.Add(new EventDelegate( () => {
			insuranceOpen = false;
		}));

		// Called last so a hand starts with its bet buttons shown and all result labels hidden.
		Reset();
	}

	public override void CleanUp ()
	{
		Reset();
		decksCount--;
		base.CleanUp();
		increaseButton.onClick.Clear();
		decreaseButton.onClick.Clear();
		OnBetChange = null;
		insuranceYes.onClick.Clear();
		insuranceNo.onClick.Clear();

	}

	public override void Reset ()
	{
		base.Reset ();

		// inPlay follows the kept bet, and listeners are told again so the totals stay in step.
		inPlay = bet > 0;
		if(OnBetChange != null)
			OnBetChange.Invoke(Bet, DeckIndex);

		splitted = false;

		ToggleBetButtons (true);
		SetActive(false);

		// Insurance listeners from the last round are dropped; deal() attaches new ones each
		// round.
		OnInsuranceChange = null;
		Insurance = 0;
		SetActive (false);

		betLabel.gameObject.SetActive(true);
		betTitleLabel.gameObject.SetActive(true);
		insuranceLabel.gameObject.SetActive(false);
		insuranceTitleLabel.gameObject.SetActive(false);
		winLabel.gameObject.SetActive(false);
		winLabelTitle.gameObject.SetActive(false);
		insuranceContainer.SetActive(false);
	}

	public void Split(BlackjackPlayerDeckController newCtr)
	{
		// Setup takes the next DeckIndex and raises decksCount; the decrement keeps the count to
		// primary hands.
		newCtr.Setup();
		decksCount--;

		//set new controller
		newCtr.Bet = Bet;
		newCtr.inPlay = true;
		newCtr.cards.Add(cards[1]);
		newCtr.createPrefab(newCtr.cards[0], false);
		newCtr.ToggleBetButtons (false);
		newCtr.splitted = true;

		//remove split card in this controller
		Points /= 2;
		cards.RemoveAt (1);
		// The second card is removed from the list, from the grid's child list and from the scene.
		cardsGrid.GetChildList ().RemoveAt (1);
		Destroy (cardsGrid.transform.GetChild (1).gameObject);
		cardsGrid.Reposition ();
	}

	public IEnumerator AskForInsurance(float balance)
	{
		insuranceContainer.SetActive(true);
		insuranceOpen = true;
		closeInsurance = false;
		Insured = false;
		// Polls each frame until Yes or No clears insuranceOpen; HideInsuranceWindow sets
		// closeInsurance, which ends this without raising OnInsuranceChange.
		while(insuranceOpen) {
			if(closeInsurance) yield break;
			yield return new WaitForSeconds(Time.deltaTime);
		}

		if(OnInsuranceChange != null)
		{
			if(Insured)
			{
				// Insurance is half the bet; e.g. a bet of 100 insures 50.
				Insurance = Bet / 2f;
			}
			OnInsuranceChange.Invoke(Insurance, DeckIndex);
		}
		
		insuranceContainer.SetActive(false);
		if(Insured)
		{
			insuranceLabel.gameObject.SetActive(true);
			insuranceTitleLabel.gameObject.SetActive(true);
		}
	}

	public bool CanInsure(float balance)
	{
		// Insurance == 0 stops a hand from insuring twice.
		return Bet / 2f <= balance && Insurance == 0;
	}

	public void HideInsuranceWindow()
	{
		closeInsurance = true;
		insuranceContainer.SetActive(false);
	}

	public void ClearInsurance()
	{
		Insurance = 0;
		insuranceLabel.gameObject.SetActive(false);
		insuranceTitleLabel.gameObject.SetActive(false);
	}

	public bool InPlay()
	{
		return inPlay;
	}

	public bool CanSplit(float balance)
	{
		// Aces never split. The two cards must score the same, the balance must cover a second
		// stake, and a split-off hand cannot split again.
		return cards[0].Rank != Card.Ranks.ACE
			&& cards[1].Rank != Card.Ranks.ACE
			&& cardsScores[cards[0].Rank] == cardsScores[cards[1].Rank]
			&& Bet <= balance
			&& !splitted;
	}

	public void SetActive(bool active)
	{
		activeIndicator.gameObject.SetActive (active);
	}

	public void ToggleBetButtons(bool visible)
	{
		increaseButton.gameObject.SetActive (visible);
		decreaseButton.gameObject.SetActive (visible);
	}

	public void ClearSplit()
	{
		cardsGrid.GetChildList().Clear();
		var list = new List<GameObject>();
		// Children are collected first so none is destroyed while the transform is being walked.
		foreach (Transform child in cardsGrid.transform)
			list.Add (child.gameObject);

		list.ForEach(child => Destroy(child));
	}

	public void BetDouble()
	{
		Bet *= 2;
	}

	public bool CanDouble(float balance)
	{
		return Bet <= balance;
	}

	public void SetWin(float win)
	{
		// Leaving play marks the hand as settled for nextDeckInPlay and allDecksDone.
		inPlay = false;
		winLabel.text = "$" + win.ToString();
		winLabel.gameObject.SetActive(true);
		winLabelTitle.gameObject.SetActive(true);
		betLabel.gameObject.SetActive(false);
		betTitleLabel.gameObject.SetActive(false);
		scoreLabel.gameObject.SetActive(false);
		scoreTitleLabel.gameObject.SetActive(false);
		ClearInsurance();
	}
}
