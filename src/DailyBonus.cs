/*
 * Shows a daily bonus popup on a five-step ladder of 250, 500, 1000, 2000 and 4000. OnEnable
 * compares today's day number with the one stored in PlayerPrefs to choose the step, highlights
 * its arrow and stores the next step. A gap of exactly one day advances the ladder, and any other
 * gap, including zero, restarts at the first step. Closing the popup credits the reward, commits,
 * and destroys the popup after 0.2 s.
 */
using UnityEngine;
using System;
using System.Collections;


public class DailyBonus : MonoBehaviour
{
	
	public UIButton closeButton;
	public GameObject[] arrows;
	
	/// <summary>
	/// Stays -1 until OnEnable picks a step.
	/// </summary>
	private int reward = -1;
	int[] bonus = new int[]{250,500,1000,2000,4000};

	public void CloseButtonClick(){
		// Off until the popup is destroyed, so a second tap pays nothing more.
		closeButton.isEnabled = false;
		setWin(reward);
		StartCoroutine(destroyDelay());
	}

	IEnumerator destroyDelay(){
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}

	
	void OnEnable(){
		if(GPgames.Instance != null){
			GPgames.Instance.reportFirstDailyBonus();
		}
	foreach(GameObject arrow in arrows){
		NGUITools.SetActive(arrow,false);
	}

	int currentBonusId = PlayerPrefs.GetInt(Settings.BONUS_COUNT_PREF, 0);
	int lastPlayedDay = PlayerPrefs.GetInt(Settings.BONUS_LAST_DAY_PLAYED, -1);
	// Days counted from year 1, so 1 January follows 31 December.
	int today = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);


	// On a first run, step 0 is paid and the count is stored as 1, so the next day pays bonus[1].
	if(lastPlayedDay == -1){

			NGUITools.SetActive(arrows[0],true);

			PlayerPrefs.SetInt(Settings.BONUS_LAST_DAY_PLAYED,today);
			PlayerPrefs.SetInt(Settings.BONUS_COUNT_PREF,1);
			reward = bonus[0];

		}

		else{
		// With a stored id of 4, this pays 4000; the id becomes 5 and wraps to 0, so the next
		// consecutive day pays 250.
		if(today - lastPlayedDay == 1){
				NGUITools.SetActive(arrows[currentBonusId],true);

				 reward = bonus[currentBonusId];

				PlayerPrefs.SetInt(Settings.BONUS_LAST_DAY_PLAYED,today);
				
				currentBonusId += 1;

				if(currentBonusId == 5){
					currentBonusId = 0;
				}

				PlayerPrefs.SetInt(Settings.BONUS_COUNT_PREF,currentBonusId);
			}

				else{
					NGUITools.SetActive(arrows[0],true);
					PlayerPrefs.SetInt(Settings.BONUS_LAST_DAY_PLAYED,today);
					PlayerPrefs.SetInt(Settings.BONUS_COUNT_PREF,1);
					reward = bonus[0];
				}
			}

	}

	/// <summary>
	/// Balance and points are changed before both commits, so the saved player includes the reward.
	/// </summary>
	void setWin(int win){
		Player.Instance.Balance += win;
		Player.Instance.AddPoints(win);
		ConnectionManager.Instance.CommitPlayer();
		ConnectionManager.Instance.CommitBonus3();
	}

	void setCloseActive(){
		closeButton.gameObject.SetActive(true);
	}

	void setDisabled(int button,int bonus){

	}
}
