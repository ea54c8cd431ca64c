/*
 * Builds a bingo card as a 5-by-5 grid of NGUI buttons inside the child "Table", and tears it down
 * again. Setup labels each cell from the number array and makes the centre a disabled free cell.
 * Every other cell reports its number to bingoController, which decides whether that cell is
 * winning or marked. CleanUp empties the table's child list and destroys the cell objects, so it
 * must run before Setup is called again.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoCardController : MonoBehaviour {

	public BingoGameController bingoController;
	public GameObject buttonPrefab;


	/// <summary>
	/// Cells are added with i as the outer loop and j as the inner loop, reading numbers[j, i], so
	/// the array must be at least 5 by 5.
	/// </summary>
	public void Setup( int[,] numbers )
	{
		UITable table = transform.FindChild("Table").GetComponent<UITable>();

		int w = GetComponent<UIWidget>().width;
		int h = GetComponent<UIWidget>().height;

		//create buttons and layout
		for( int i = 0; i < 5; i++ )
		{
			for( int j = 0; j < 5; j++ )
			{
				var b = GameObject.Instantiate( buttonPrefab ) as GameObject;
				b.transform.SetParent( table.transform );
				b.transform.localPosition = Vector3.zero;
				b.transform.localScale = Vector3.one;
				table.GetChildList().Add( b.transform );

				// Each cell is a fifth of the card's size, using integer division: a card 503 wide
				// gives cells 100 wide.
				b.GetComponent<UIWidget>().width = w/5;
				b.GetComponent<UIWidget>().height = h/5;

				var button = b.GetComponent<UIButton>();
				var label = button.transform.FindChild("Label").GetComponent<UILabel>();

				label.text = numbers[ j, i ].ToString();

				int _w = button.GetComponent<UIWidget>().width;
				int _h = button.GetComponent<UIWidget>().height;

				// The centre cell (2, 2) shows "*" instead of its number and is disabled, so it
				// gets no click handler and never reaches int.Parse.
				if( i == 2 && j == 2 )
				{
					label.text = "*";
					button.isEnabled = false;
				}
				else
				{
					// The label text is parsed back into the cell's number. A winning cell is
					// disabled and stays disabled; otherwise the sprite follows the marked state
					// that ToggleNumber returns.
					button.onClick.Add( new EventDelegate( delegate() {
						bool isWinning = bingoController.CheckNumber( int.Parse(label.text) );
						bool isMarked = bingoController.ToggleNumber( int.Parse(label.text) );

						if( isWinning )
						{
							button.isEnabled = false;
							button.normalSprite = "Button B";
						}
						else if( isMarked == true )
						{
							button.normalSprite = "Button";
						}
						else
						{
							button.normalSprite = "Button B";
						}

						// Restores the cell size captured at creation after the sprite change.
						button.GetComponent<UIWidget>().width = _w;
						button.GetComponent<UIWidget>().height = _h;
						
					} ) );
				}
			}
		}

		table.Reposition();
	}

	public void CleanUp()
	{
		UITable table = transform.FindChild("Table").GetComponent<UITable>();

		// The child list is cleared first so the table no longer refers to cells that are about to
		// be destroyed.
		table.GetChildList().Clear();

		List<GameObject> toRemove = new List<GameObject>();

		foreach( Transform child in table.transform )
		{
			toRemove.Add( child.gameObject );
		}

		toRemove.ForEach( delegate(GameObject obj) {
			GameObject.Destroy( obj );
		} );

	}


}
