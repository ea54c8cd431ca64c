/*
 * Base for a blackjack hand shown as a row of card widgets. Setup creates the card list that
 * Reset, DealCard and calculatePoints use. CleanUp drops that list, so none of those may run after
 * CleanUp until Setup is called again. Each dealt card comes from the randomizer and gets a sized,
 * overlapping widget in the grid. The hand total is then recomputed from all cards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public abstract class BlackjackDeckController : MonoBehaviour {
    public UIGrid cardsGrid;
    public UILabel scoreLabel;
    public UILabel scoreTitleLabel;
    public GameObject cardPrefab;

    protected List<Card> cards;

    /// <summary>
    /// Aces are absent because calculatePoints scores them separately as 1 or 11.
    /// </summary>
    static protected Dictionary<Card.Ranks , int> cardsScores = new Dictionary<Card.Ranks , int>() {
        { Card.Ranks.TWO , 2 },
        { Card.Ranks.THREE , 3 },
        { Card.Ranks.FOUR , 4 },
        { Card.Ranks.FIVE , 5 },
        { Card.Ranks.SIX , 6 },
        { Card.Ranks.SEVEN , 7 },
        { Card.Ranks.EIGHT , 8 },
        { Card.Ranks.NINE , 9 },
        { Card.Ranks.TEN , 10 },
        { Card.Ranks.JACK , 10 },
        { Card.Ranks.QUEEN , 10 },
        { Card.Ranks.KING , 10 }
    };
        
    public int Points { get; protected set; }

    public virtual void Setup() {
        cards = new List<Card>();
    }

    public virtual void CleanUp() {
        cards = null;
    }

    public virtual void Reset() {
        cards.Clear();
        Points = 0;
        scoreLabel.text = "0";
        scoreLabel.gameObject.SetActive( false );
        scoreTitleLabel.gameObject.SetActive( false );
        // Both the grid's child list and the child objects themselves are cleared; the objects are
        // collected first, then destroyed.
        cardsGrid.GetChildList().Clear();

        List<GameObject> children = new List<GameObject>();
        foreach( Transform child in cardsGrid.transform ) {
            children.Add( child.gameObject );
        }

        children.ForEach( child => Object.Destroy( child ) );
    }


    public virtual void DealCard( CardRandomizer randomizer) {
        // The current hand is passed to the randomizer; a null card means nothing is dealt.
        Card card = randomizer.NewCard(cards);
        if( card == null ) return;
        cards.Add( card );
        createPrefab( card , false);
        Points = calculatePoints();

        scoreLabel.gameObject.SetActive( true );
        scoreTitleLabel.gameObject.SetActive( true );
        scoreLabel.text = Points.ToString();
    }

    protected virtual void createPrefab(Card card, bool flipped) {
        GameObject newCard = GameObject.Instantiate( cardPrefab );

        UIWidget newWidget = newCard.GetComponent<UIWidget>();
        float panelHeight = this.GetComponent< UIPanel >().height;
        // Card height matches the panel and width follows the prefab's aspect ratio, e.g. panel
        // height 200 and ratio 0.7 give a 140-wide card.
        float panelWidth = newWidget.aspectRatio * panelHeight;

        newWidget.height = (int)panelHeight;
        newWidget.width = (int)panelWidth;

        newCard.transform.SetParent( cardsGrid.transform );
        newCard.transform.localPosition = Vector3.zero;
        newCard.transform.localScale = Vector3.one;

        // Setting sprite
        UIButton newButton = newCard.GetComponent<UIButton>();
        
        string spriteName = card.ImageName;
        // A face-down card gets a fixed sprite name instead of the card's image.
        if( flipped ) spriteName = "tyl";

        setSprite( newButton , spriteName );

        // The cell is half a card wide, so each card overlaps the previous one by half; a 140-wide
        // card gives a 70 cell.
        cardsGrid.cellWidth = panelWidth - (int)( 0.5 * panelWidth );
        cardsGrid.GetChildList().Add( newCard.transform );
        cardsGrid.Reposition();
    }

    protected virtual void setSprite( UIButton button , string spriteName ) {
        UIWidget newWidget = button.GetComponent<UIWidget>();

        // Size is saved before the sprite change and restored after, so the widget keeps the size
        // set in createPrefab.
        int h = newWidget.height, w = newWidget.width;
        button.normalSprite = spriteName;
        button.hoverSprite = spriteName;
        button.pressedSprite = spriteName;
        newWidget.height = h;
        newWidget.width = w;
    }

    protected virtual int calculatePoints() {
        // Each ace first counts 1, then one ace is raised to 11 when that fits: A+9 is 10 and
        // becomes 20, A+A+9 is 11 and becomes 21, A+9+5 is 15 and stays.
        int count = cards.Where( card => card.Rank != Card.Ranks.ACE ).Sum( card => cardsScores[ card.Rank ] );

        int aces = cards.Count( card => card.Rank == Card.Ranks.ACE );
        count += aces;
        if( aces > 0 && count <= 11 ) count += 10;
        return count;
    }
}
