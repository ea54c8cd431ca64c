using UnityEngine;
using System.Collections.Generic;

public class NumbersMapController : MonoBehaviour {
    public GameObject numberPrefab;

    public void Setup() {
        UITable table = this.transform.FindChild("Table").GetComponent<UITable>();
        int boardWidth = this.GetComponent<UIWidget>().width;
        int boardHeight = this.GetComponent<UIWidget>().height;
        // Cells are added row by row for i, so cell (i, j) at list index (i-1)*5+j shows j*15+i;
        // each column holds one letter range.
        for( int i = 1; i <= 15; ++i ) {
            for( int j = 0 ; j < 5 ; ++j ) {
                GameObject newNumber = GameObject.Instantiate( numberPrefab );
                newNumber.transform.SetParent( table.transform );
                newNumber.transform.localPosition = Vector3.zero;
                newNumber.transform.localScale = Vector3.one;

                table.GetChildList().Add(newNumber.transform);
                // All widgets has to be set during instatialization process
                newNumber.GetComponent<UIWidget>().width = boardWidth / 5;
                newNumber.GetComponent<UIWidget>().height = boardHeight / 15;

                UILabel numberLabel = newNumber.transform.FindChild("Number").GetComponent<UILabel>();
                numberLabel.text = ( j * 15 + i ).ToString();
            }
        }
        // We only reposition once so we have to make sure that all elements are ready by that time
        // If we will reposition after each instatialization, we will get a permament "blinking effect"
        // because of table reposition each time we add new element.
        table.Reposition();
    }

    /// <summary>
    /// Destroyed cells stay in the table's child list here; Setup adds new ones after them.
    /// </summary>
    public void CleanUp() {
        UITable table = this.transform.FindChild("Table").GetComponent<UITable>();

        List<GameObject> children = new List<GameObject>();
        foreach( Transform child in table.transform ) {
            children.Add( child.gameObject );
        }

        children.ForEach( child => Object.Destroy( child ) );
    }

    public void AddNumber(int number) {
        UITable table = this.transform.FindChild("Table").GetComponent<UITable>();
        // Inverse of the Setup layout: number 47 gives row 4 and column 2, and index (2-1)*5+4-1 =
        // 8.
        int row = (int)Mathf.Ceil( number / 15f );
        int column = number - (row - 1) * 15;
        int index = (column - 1) * 5 + row - 1;
        Transform cell = table.GetChildList()[index];
        // Set red
        cell.FindChild("Background").GetComponent<UISprite>().color = Color.red;
    }
}
