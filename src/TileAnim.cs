/*
 * Flashes a tile's sprite to a colour for 0.3 seconds and back to white; the three animation
 * coroutines differ only in colour, and each cancel method stops all running coroutines and
 * restores white at once.
 */
using System.Collections;
using UnityEngine;

/// <summary> Highlights one reel tile for a moment; started by name from ReelRenderer.showWins. </summary>
public class TileAnim : MonoBehaviour
{
	IEnumerator scatterAnimation()
	{
		return highlight(Color.yellow);
	}

	IEnumerator bonusAnimation()
	{
		return highlight(Color.red);
	}

	IEnumerator normalAnimation()
	{
		return highlight(Color.yellow);
	}

	IEnumerator highlight(Color color)
	{
		GetComponent<UISprite>().color = color;
		yield return new WaitForSeconds(0.3f);
		GetComponent<UISprite>().color = Color.white;
	}

	public void cancelScatterAnim()
	{
		cancelAnimation();
	}

	public void cancelBonusAnim()
	{
		cancelAnimation();
	}

	public void cancelAnimation()
	{
		StopAllCoroutines();
		GetComponent<UISprite>().color = Color.white;
	}
}
