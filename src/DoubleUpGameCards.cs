/*
 * Keeps a stack of at most six suit cards on a UIGrid. Start stores the static instance and adds
 * six random cards, one per frame. addCardToStack puts each new card first at a higher depth,
 * renames the cards in order, drops any beyond six, and repositions the grid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DoubleUpGameCards : MonoBehaviour
{
	public static DoubleUpGameCards instance;
	
	public GameObject cardPrefab;
	
	private int nameIndex = 0;
	
	public int depth = 10;
	
	private List<GameObject> cards;
	
	private RandomGenerator rand;
	
	IEnumerator Start()
	{
		instance = this;
		cards = new List<GameObject> ();
		
		rand = new RandomGenerator();
		
		depth = 10;
		
		for(int j = 0; j<6; j++){
			yield return new WaitForEndOfFrame();

			addCardToStack("start");
		}
	}

	
	
	public void addCardToStack(string addCardName)
	{
		
		GameObject go = Instantiate(cardPrefab) as GameObject;

		go.transform.parent = this.transform;
		
		go.transform.localScale = new Vector3(1,1,1);
		
		
		// Depth rises with every card, so newer cards draw above older ones.
		go.transform.GetComponent<UISprite>().depth = ++depth;
		
		if(addCardName.Equals("start")){
				// Values 0–24, 25–49 and 50–74 pick the first three sprites, and everything else
				// picks the fourth.
				int card = rand.GetInt(0,100);
			
				if(card >= 0 && card < 25)
					go.transform.GetComponent<UISprite>().spriteName = "pik";
				else if(card >= 25 && card < 50)
					go.transform.GetComponent<UISprite>().spriteName = "serce";
				else if(card >= 50 && card < 75)
					go.transform.GetComponent<UISprite>().spriteName = "szalek";
				else
					go.transform.GetComponent<UISprite>().spriteName = "trefl";
			
		}
		
		else
		{	
			go.transform.GetComponent<UISprite>().spriteName = addCardName;
		}
		
		
		
		nameIndex++;
		
		cards.Insert(0,go);
		
		int count = 0;
		foreach(GameObject g in cards){
			g.name = "Card" + count;
			count++;
		}
		
		// Only one card is added per call, so at most the seventh entry is removed.
		for(int i = 6; i < cards.Count; i++){
			Destroy(cards[i]);

			cards.RemoveAt(i);
		}
		
		
		gameObject.GetComponent<UIGrid>().Reposition();
	}


}
