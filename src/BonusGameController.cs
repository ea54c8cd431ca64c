/*
 * Runs a three-card pick bonus whose payout grows with the player's level. OnEnable draws a random
 * dollar amount for each card and writes it on a label turned 180 degrees about Y. A click turns
 * the chosen card at once and the other two after a delay, disables every collider, and stores
 * that card's amount in winCount. Each finished turn calls tweenComplete, which shows the face
 * sprite and the label. Back resets the cards, credits winCount, saves, hides the panel and
 * invokes the callback, so AddCallback must have run first.
 */
using UnityEngine;


public class BonusGameController : MonoBehaviour
{

	
	/// <summary>
	/// Amount of the picked card; reset to zero on enable, so Back without a pick credits nothing.
	/// </summary>
	int winCount;
	System.Action<int> callback;
	
	
	public GameObject card1;
	public GameObject card2;
	public GameObject card3;

	/// <summary>
	/// Index 0, 1 and 2 belong to card1, card2 and card3, matching the click handlers.
	/// </summary>
	int [] rewards;
	
	
	public void OnEnable(){
		
		RandomGenerator rand = new RandomGenerator();
		
		winCount = 0;
		rewards= new int[3];
		
		int lvl = Player.Instance.Level;
		// Level is held at 1 or more so the range never collapses to zero; at level 3 GetInt
		// receives 75 and 300.
		if(lvl < 1){
			lvl = 1;
		}
		
		rewards[0] = rand.GetInt (25*lvl,100*lvl);
		rewards[1] = rand.GetInt (25*lvl,100*lvl);
		rewards[2] = rand.GetInt (25*lvl,100*lvl);
		
		card1.GetComponentInChildren<UILabel>().text = "$" + rewards[0];
		// The label starts turned half a revolution, so it ends at a full turn once its card is
		// rotated to y 180.
		card1.GetComponentInChildren<UILabel>().transform.rotation = Quaternion.Euler(new Vector3(0,180,0));

		card2.GetComponentInChildren<UILabel>().text = "$" + rewards[1];
		card2.GetComponentInChildren<UILabel>().transform.rotation = Quaternion.Euler(new Vector3(0,180,0));

		card3.GetComponentInChildren<UILabel>().text = "$" + rewards[2];
		card3.GetComponentInChildren<UILabel>().transform.rotation = Quaternion.Euler(new Vector3(0,180,0));

	}

	/// <summary>
	/// Puts all three cards back face down with hidden labels and clickable colliders; OnEnable
	/// does not do this, so it relies on Back having called it.
	/// </summary>
	private void revertToDefault(){

		card1.transform.rotation = Quaternion.identity;
		card2.transform.rotation = Quaternion.identity;
		card3.transform.rotation = Quaternion.identity;

		card1.GetComponent<UISprite>().spriteName = "bonusdekiel";
		card1.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
		card1.GetComponent<UIButton>().normalSprite ="bonusdekiel";
		card1.GetComponent<UIButton>().hoverSprite = "bonusdekiel";
		card1.GetComponent<UIButton>().pressedSprite = "bonusdekiel";
		card1.GetComponent<UIButton>().disabledSprite = "bonusdekiel";
		card1.GetComponentInChildren<UILabel>().enabled = false;

		card2.GetComponent<UISprite>().spriteName = "bonusdekiel";
		card2.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
		card2.GetComponent<UIButton>().normalSprite ="bonusdekiel";
		card2.GetComponent<UIButton>().hoverSprite = "bonusdekiel";
		card2.GetComponent<UIButton>().pressedSprite = "bonusdekiel";
		card2.GetComponent<UIButton>().disabledSprite = "bonusdekiel";
		card2.GetComponentInChildren<UILabel>().enabled = false;
		
		card3.GetComponent<UISprite>().spriteName = "bonusdekiel";
		card3.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
		card3.GetComponent<UIButton>().normalSprite ="bonusdekiel";
		card3.GetComponent<UIButton>().hoverSprite = "bonusdekiel";
		card3.GetComponent<UIButton>().pressedSprite = "bonusdekiel";
		card3.GetComponent<UIButton>().disabledSprite = "bonusdekiel";
		card3.GetComponentInChildren<UILabel>().enabled = false;

		card1.GetComponent<BoxCollider>().enabled = true;
		card2.GetComponent<BoxCollider>().enabled = true;
		card3.GetComponent<BoxCollider>().enabled = true;

	}
	
	public void card1click(){
		rotateAndLock(card1,card2,card3);
		// Set after rotateAndLock has disabled every collider, so a second click cannot overwrite
		// it.
		winCount = rewards[0];
	}
	
	public void card2click(){
		rotateAndLock(card2,card1,card3);
		winCount = rewards[1];
	}
	
	public void card3click(){
		rotateAndLock(card3,card1,card2);
		winCount = rewards[2];
	}

	/// <summary>
	/// The picked card turns in 0.2 s, while the other two wait 0.7 s, so the choice is shown
	/// before the rest are revealed.
	/// </summary>
	void rotateAndLock(GameObject card, GameObject cardDelay1, GameObject cardDelay2){
		iTween.RotateTo(card , iTween.Hash(
			"y",180,"easetype",iTween.EaseType.easeInBack,"time",0.2f
			,"oncompletetarget" ,gameObject,"oncomplete","tweenComplete","oncompleteparams", card));

		iTween.RotateTo(cardDelay1 , iTween.Hash("y",180,"easetype",iTween.EaseType.easeInBack,"time",0.2f,"delay" ,0.7f
			,"oncompletetarget" ,gameObject,"oncomplete","tweenComplete","oncompleteparams", cardDelay1));

		iTween.RotateTo(cardDelay2 , iTween.Hash("y",180,"easetype",iTween.EaseType.easeInBack,"time",0.2f,"delay" ,0.7f
			,"oncompletetarget" ,gameObject,"oncomplete","tweenComplete","oncompleteparams", cardDelay2));

		// Read before the prefix is added, so it still holds the "$N" text written in OnEnable.
		string reward = card.GetComponentInChildren<UILabel>().text;
		Debug.Log(reward);

		card.GetComponentInChildren<UILabel>().text = "You win:\n" + reward;

		// All three colliders go off, so only the first pick counts until revertToDefault turns
		// them back on.
		card1.GetComponent<BoxCollider>().enabled = false;
		card2.GetComponent<BoxCollider>().enabled = false;
		card3.GetComponent<BoxCollider>().enabled = false;

		Color col;
		
		// Grey tint for the two unpicked cards when their buttons are disabled.
		if(Color.TryParseHexString("7F7F7FFF",out col)){
			cardDelay1.GetComponent<UIButton>().disabledColor = col;
			cardDelay2.GetComponent<UIButton>().disabledColor = col;
		}

	}

	/// <summary>
	/// Invoked by name through iTween's oncomplete setting, with the turned card passed as
	/// oncompleteparams.
	/// </summary>
	private void tweenComplete(GameObject card){


		card.GetComponent<UISprite>().spriteName = "bonuswinPUSTE";
		card.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
		card.GetComponent<UIButton>().normalSprite ="bonuswinPUSTE";
		card.GetComponent<UIButton>().hoverSprite = "bonuswinPUSTE";
		card.GetComponent<UIButton>().pressedSprite = "bonuswinPUSTE";
		card.GetComponent<UIButton>().disabledSprite = "bonuswinPUSTE";
		card.GetComponentInChildren<UILabel>().enabled = true;



	}
	
	public void AddCallback(System.Action<int> callback)
	{
		
		this.callback = callback;
		
	}
	
	/// <summary>
	/// Resets first so the next opening shows face-down cards, then credits, saves, hides, and
	/// reports 0 to the caller.
	/// </summary>
	public void Back()
	{
		
		revertToDefault();
		
		Player.Instance.Balance += winCount;
		
		Player.Instance.CommitToCloud();
		
		this.gameObject.SetActive(false);
		
		callback(0);
		
	}
}
