/*
 * Wraps the blackjack action buttons: Setup wires each button's click to a C# event, and Reset
 * puts the panel in its starting state, with the deal button reading DEAL and every button
 * disabled. The deal button also serves as hit; ToggleHitDeal chooses which event its click
 * raises.
 */
using UnityEngine;
using System;

public class BlackjackBottomPanelController : MonoBehaviour {
    public UIButton dealButton;
    public UIButton standButton;
    public UIButton doubleButton;
    public UIButton splitButton;

    private bool isHit;

    public event EventHandler DealClick;
    public event EventHandler HitClick;
    public event EventHandler DoubleClick;
    public event EventHandler SplitClick;
    public event EventHandler StandClick;

	// Use this for initialization
	public void Setup() {
        // Delegates are added without clearing, so a second Setup without CleanUp makes one click
        // raise its event twice.
        dealButton.onClick.Add( new EventDelegate( () => {
            // isHit is read at click time, so this one delegate serves both the deal and the hit
            // mode.
            if( !isHit && DealClick != null ) DealClick( this , EventArgs.Empty );
            else if( isHit && HitClick != null ) HitClick( this , EventArgs.Empty );
        }));
        standButton.onClick.Add( new EventDelegate( () => { if( StandClick != null ) StandClick( this , EventArgs.Empty ); } ) );
        doubleButton.onClick.Add( new EventDelegate( () => { if( DoubleClick != null ) DoubleClick( this , EventArgs.Empty ); } ) );
        splitButton.onClick.Add( new EventDelegate( () => { if( SplitClick != null ) SplitClick( this , EventArgs.Empty ); } ) );

        Reset();
	}

    public void CleanUp() {
        // Clearing both the button delegates and the event subscribers lets a later Setup wire
        // everything afresh.
        dealButton.onClick.Clear();
        standButton.onClick.Clear();
        doubleButton.onClick.Clear();
        splitButton.onClick.Clear();

        DealClick = null;
        HitClick = null;
        StandClick = null;
        DoubleClick = null;
        SplitClick = null;
    }
	
	public void ToggleHitDeal(bool hit) {
        string text = "DEAL";
        if( hit ) text = "HIT";

        // Expects a child named Label under the deal button; isHit changes together with the text,
        // so the label and the raised event stay in step.
        dealButton.transform.FindChild("Label").GetComponent<UILabel>().text = text;
        isHit = hit;
	}

    public void SetDealHitActive(bool active) {
        dealButton.isEnabled = active;
    }

    public void SetStandActive(bool active) {
        standButton.isEnabled = active;
    }

    public void SetDoubleActive(bool active) {
        doubleButton.isEnabled = active;
    }

    public void SetSplitActive(bool active) {
        splitButton.isEnabled = active;
    }

    public void Reset() {
        ToggleHitDeal( false );
        dealButton.isEnabled = false;
        doubleButton.isEnabled = false;
        standButton.isEnabled = false;
        splitButton.isEnabled = false;
    }
}
