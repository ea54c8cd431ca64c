/*
 * Shows drawn numbers as a strip. Each new number enters at the left edge with its bingo letter,
 * while every number already in the strip slides one number-width to the right. CleanUp destroys
 * every shown number.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumbersBarController : MonoBehaviour {
    public GameObject numberPrefab;

    public void AddNumber(int number) {
        // Letter ranges are B 1–15, I 16–30, N 31–45, G 46–60 and O 61–75; e.g. 47 gives G.
        string letter = "B";
        if( number >= 61 ) {
            letter = "O";
        } else if( number >= 46 ) {
            letter = "G";
        } else if( number >= 31 ) {
            letter = "N";
        } else if( number >= 16 ) {
            letter = "I";
        }

        GameObject newNumber = GameObject.Instantiate( numberPrefab );
        newNumber.transform.SetParent( this.transform );
        newNumber.transform.localPosition = Vector3.zero;
        newNumber.transform.localScale = Vector3.one;

        int panelWidth = this.GetComponent<UIWidget>().width;
        int panelHeight = this.GetComponent<UIWidget>().height;

        newNumber.GetComponent<UIWidget>().height = panelHeight;

        UILabel numberLabel = newNumber.transform.FindChild( "Number" ).GetComponent<UILabel>();
        numberLabel.text = number.ToString();

        numberLabel = newNumber.transform.FindChild( "Letter" ).GetComponent<UILabel>();
        numberLabel.text = letter;

        UIWidget numberWidget = newNumber.GetComponent<UIWidget>();

        TweenPosition animation = null;
        // The new number is already a child here, so its tween is shifted too before being
        // overwritten below; every child needs a TweenPosition.
        for( int i = 0 ; i < this.transform.childCount ; ++i ) {
            Transform t = this.transform.GetChild( i );
            animation = t.GetComponent<TweenPosition>();
            animation.ResetToBeginning();
            animation.from = new Vector3( animation.from.x + numberWidget.width, animation.from.y );
            animation.to = new Vector3( animation.to.x + numberWidget.width, animation.to.y );
            animation.PlayForward();
        }

        animation = newNumber.GetComponent<TweenPosition>();
        // With a 600-wide panel and a 60-wide number, the new number moves from -330 to -270,
        // ending just inside the left edge.
        animation.from = new Vector3( -panelWidth / 2f - numberWidget.width / 2f , 0 );
        animation.to = new Vector3(- panelWidth / 2f + numberWidget.width / 2f , 0 );
        animation.PlayForward();
    }

    public void CleanUp() {
        List<GameObject> children = new List<GameObject>();
        foreach( Transform child in this.transform ) {
            children.Add( child.gameObject );
        }

        children.ForEach( child => Object.Destroy( child ) );
    }
}
