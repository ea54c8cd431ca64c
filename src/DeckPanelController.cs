/*
 * Shows the five-card poker hand as a grid of buttons and animates deals. SelectedCards marks
 * which positions are dealt again. PrepareDeal marks all five, plays two chained rotation tweens
 * per card, waits for every one to finish, then lets clicks toggle positions. Deal animates only
 * the marked ones, waits, and locks the clicks again. Cleanup destroys the buttons.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class DeckPanelController : MonoBehaviour
{
	
	/// <summary>
	/// Counts cards whose second tween has finished; deal resets it, and both coroutines poll it.
	/// </summary>
	private int animFinished = 0;
	
	public GameObject cardPrefab;
	
	public UIGrid cardsGrid;
	
	public BitArray SelectedCards { get; private set; }
	
	public void Setup()
	{
		
		SelectedCards = new BitArray (5);
		
		for(int i = 0; i < SelectedCards.Count; ++i)
		{
			GameObject card = Instantiate(cardPrefab) as GameObject;
			UIWidget widget = card.GetComponent<UIWidget>();
			float panelHeight =  GetComponent<UIPanel>().height;
			// Width follows the sprite's aspect ratio at full panel height; for example, 0.7 and
			// 200 give 140 wide and a cell width of 168.
			float imageWidth = widget.aspectRatio *  panelHeight;
			widget.height = ((int)panelHeight);
			widget.width = (int)imageWidth;
			
			
			card.transform.SetParent(cardsGrid.transform);
			card.transform.localPosition = Vector3.zero;
			card.transform.localScale = Vector3.one;
			UIButton button =  card.GetComponent<UIButton>();
			
			setSprite(button, "tyl");
		
			cardsGrid.cellWidth = imageWidth + ((int)(0.2  *imageWidth));
			cardsGrid.GetChildList().Add(card.transform);
			cardsGrid.Reposition();
		}
	}
	
	public void Cleanup()
	{
		SelectedCards = null;
		lockCards(true);
		cardsGrid.GetChildList().Clear();
		List<GameObject> toDestroy = new List<GameObject>();
		foreach(Transform child in cardsGrid.transform)
		{
			toDestroy.Add(child.gameObject);
		}
		
		toDestroy.ForEach(t => Destroy(t));
	}

	public IEnumerator PrepareDeal(List<Card> deck)
	{
		SelectedCards.SetAll(true);
		deal(deck);
		// Every bit is set, so all five cards must finish before clicks are enabled.
		while(animFinished < 5)
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}
		lockCards(false);
		cleanTweenCallbacks();
	}

	public IEnumerator Deal(List<Card> deck)
	{
		deal(deck);
		// If no card is marked, the count is zero and the loop ends at once.
		while(animFinished < selectedCardCount())
		{
			yield return new WaitForSeconds(Time.deltaTime);
		}
		cleanTweenCallbacks();
		lockCards(true);
	}
	
	private void deal(List<Card> deck)
	{
		animFinished = 0;
		// anim start
		for(int i = 0; i < cardsGrid.GetChildList().Count; ++i)
		{
			if(SelectedCards[i])
			{
				UIButton button = cardsGrid.GetChildList()[i].GetComponent<UIButton>();
				TweenRotation [] tweens = button.GetComponents<TweenRotation>();
				int index  = i;
				
				// tweens[0] chains tweens[1], which sets the face sprite and counts the card; each
				// button needs at least two TweenRotation components, and index is a per-iteration
				// copy for the closures.
				tweens[0].onFinished.Add(new EventDelegate(delegate{
					
					button.defaultColor = Color.white;
					
					tweens[1].onFinished.Add(new EventDelegate(delegate {
					
						setSprite(button, deck[index].ImageName);
					
						animFinished++;
					}));
					
					tweens[1].ResetToBeginning();
					tweens[1].PlayForward();
				
					
				}));
				// The back sprite shows during the first half of the turn.
				setSprite(button, "tyl");
				tweens[0].ResetToBeginning();
				tweens[0].PlayForward();
			}
		}
	
	}
	
	/// <summary>
	/// deal adds new delegates each round, so without this, stale ones would run again and count
	/// cards twice.
	/// </summary>
	private void cleanTweenCallbacks()
	{
		foreach(Transform t in cardsGrid.GetChildList())
		{
			TweenRotation [] ts = t.GetComponents<TweenRotation>();
			
			foreach(TweenRotation tw in ts)
			{
				tw.onFinished.Clear();
			}
		}
	}
	
	private int selectedCardCount()
	{
		int count = 0;
		
		for(int i = 0; i < SelectedCards.Count; ++i)
		{
			if(SelectedCards[i]) count++;
		}
		
		return count;
	}
	
	private void lockCards(bool locked)
	{
		if(locked)
		{
			foreach(Transform t in cardsGrid.GetChildList())
			{
				t.GetComponent<UIButton>().onClick.Clear();
			}
		}
		else
		{
			for(int i = 0; i < cardsGrid.GetChildList().Count; ++i)
			{
				UIButton button = cardsGrid.GetChildList()[i].GetComponent<UIButton>();
				int index = i;
				// A click flips the bit: a card whose bit becomes false turns red and is kept by
				// Deal, and a second click restores the default color and the true bit.
				button.GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate {
					if(!SelectedCards[index]) // switching off
						button.ResetDefaultColor();
					else // switching on
						button.defaultColor = Color.red;
					SelectedCards[index] = !SelectedCards[index];
				}
				));
			}
		}
	}
	
	/// <summary>
	/// Only the colors are reset; the bits stay until PrepareDeal sets them all.
	/// </summary>
	public void ClearSelection()
	{
		for(int i = 0; i < cardsGrid.GetChildList().Count; ++i)
		{
			UIButton button = cardsGrid.GetChildList()[i].GetComponent<UIButton>();
			button.ResetDefaultColor();
		}
	}
	
	/// <summary>
	/// The widget's width and height are read before the sprite change and restored after it, so
	/// the size from Setup is kept.
	/// </summary>
	private void setSprite(UIButton button, string spriteName)
	{
		UIWidget w = button.GetComponent<UIWidget>();
		int height = w.height;
		int width = w.width;
		
		button.normalSprite = spriteName;
		button.hoverSprite = spriteName;
		button.pressedSprite = spriteName;
		
		w.width = width;
		w.height = height;
	}
}
