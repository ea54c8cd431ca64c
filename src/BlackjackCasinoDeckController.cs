/*
 * Models the dealer's hand: face-down cards keep their value out of the score label until FlipCard
 * turns the card over with a two-stage rotation and shows the full total.
 */
using UnityEngine;
using System.Collections;

public class BlackjackCasinoDeckController : BlackjackDeckController {
    private int flippedCardScore = 0;

    public override void Setup() {
        base.Setup();
        // Reset runs after base.Setup because it clears the list that base.Setup creates.
        Reset();
    }

    public override void CleanUp() {
        // Reset must run before base.CleanUp, which nulls the card list that Reset clears.
        Reset();
        base.CleanUp();
    }

    public override void Reset() {
        base.Reset();
        flippedCardScore = 0;
    }

    public void DealCard( CardRandomizer randomizer, bool flipped ) {
        Card card = randomizer.NewCard( cards );
        // A null card is skipped, as in the base DealCard.
        if( card == null ) return;
        cards.Add( card );
        createPrefab( card , flipped );
        Points = calculatePoints();
        // flippedCardScore keeps the total at the moment a face-down card is dealt; e.g. a
        // face-down 7 gives Points 7 and label 0, then a face-up 10 gives Points 17 and label 10.
        if( flipped ) {
            flippedCardScore = Points;
        }
        scoreLabel.text = ( Points - flippedCardScore ).ToString();
        scoreLabel.gameObject.SetActive( true );
        scoreTitleLabel.gameObject.SetActive( true );
    }

    public bool InsuranceAvailable() {
        // Reads the second card, so at least two cards must have been dealt.
        return cards[ 1 ].Rank == Card.Ranks.ACE;
    }

    public bool IsFirstCardTen() {
        return cards[ 0 ].Rank == Card.Ranks.TEN;
    }

    public IEnumerator FlipCard( int i ) {
        scoreLabel.text = Points.ToString();
        bool animationFinished = false;
        // Grid children are added in dealing order, so child i shows cards[i].
        var button = cardsGrid.GetChildList()[ i ].GetComponent<UIButton>();
        // The raised depth keeps the turning card drawn above its neighbours; it is lowered again
        // after the animation.
        button.GetComponent<UIWidget>().depth++;
        var tweens = button.GetComponents<TweenRotation>();
        // The first rotation ends by switching to the real face and starting the second; the loop
        // below waits until the second finishes.
        tweens[ 0 ].onFinished.Add( new EventDelegate( () => {
            setSprite( button , cards[ i ].ImageName ); 
            tweens[ 1 ].onFinished.Add( 
                new EventDelegate( () => { 
                    animationFinished = true; 
                })); 
            tweens[ 1 ].ResetToBeginning(); 
            tweens[ 1 ].PlayForward(); 
        }));
        tweens[ 0 ].ResetToBeginning();
        tweens[ 0 ].PlayForward();
        while( !animationFinished ) {
            yield return new WaitForSeconds( Time.deltaTime );
        }
        button.GetComponent<UIWidget>().depth--;
    }
}
