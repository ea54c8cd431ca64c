/*
 * Base class for the two login flows; it keeps the player's progress and bonus claim times in
 * fields of the Parse current user. Parse task continuations don't touch the UI directly: they
 * push work onto messageQueue, which runs only when Process is called, each frame from
 * ConnectionManager. Subclasses authenticate and then call LoadPlayer. LoadPlayer copies the
 * stored values into Player, fires the connected callback, and fires each bonus callback whose
 * wait has passed by server time. The commit methods write values back and save them.
 */
using System;
using System.Collections.Generic;
using Parse;
using Random = System.Random;

using System.Threading.Tasks;

public abstract class Auth {
	protected Action conClb;
	protected Action bonus1Clb;
	protected Action bonus2Clb;
	protected Action bonus3Clb;

	/// <summary>
	/// Holds actions queued from task continuations until the next Process call.
	/// </summary>
	protected MessageQueue messageQueue = new MessageQueue();

	public abstract void Authenticate();

	public Auth(Action conClb, Action bonus1Clb, Action bonus2Clb, Action bonus3Clb)
	{
		this.conClb = conClb;
		this.bonus1Clb = bonus1Clb;
		this.bonus2Clb = bonus2Clb;
		this.bonus3Clb = bonus3Clb;
	}

	public void CommitBonus1()
	{
        UnityEngine.Debug.Log("Updating");
        Toast.Instance.Show(Toast.Type.SAVING);

        // The timestamp comes from the server, not the device clock; if the time request fails,
        // the bonus stays unclaimed and nothing is saved.
        GetServerTime((DateTime time) => {
            ParseUser.CurrentUser["bonus1"] = time;
            CommitPlayer();
        });
    }

    public void CommitBonus2()
    {
        UnityEngine.Debug.Log("Updating");
        Toast.Instance.Show(Toast.Type.SAVING);

        GetServerTime((DateTime time) => {
            ParseUser.CurrentUser["bonus2"] = time;

            CommitPlayer();
        });
    }

    public void CommitBonus3()
    {
        UnityEngine.Debug.Log("Updating");
        Toast.Instance.Show(Toast.Type.SAVING);

        GetServerTime((DateTime time) => {
            ParseUser.CurrentUser["bonus3"] = time;

            CommitPlayer();
        });
    }

    public void CommitPlayer()
	{
		messageQueue.Enqueue(delegate() {
			Toast.Instance.Show(Toast.Type.SAVING);
		});

		// Writes Player's current values; the save below sends them together with any bonus
		// timestamp set just before.
		ParseUser.CurrentUser["balance"] = Player.Instance.Balance;
		ParseUser.CurrentUser["points"] = Player.Instance.Points;
		ParseUser.CurrentUser["level"] = Player.Instance.Level;
		ParseUser.CurrentUser["levelCap"] = Player.Instance.PointCap;
        if (GPgames.Instance != null)
        {
            GPgames.Instance.reportBiggestWallet(Player.Instance.Balance);
        }

        ParseUser.CurrentUser.SaveAsync().ContinueWith(delegate (Task t2) {
			if(t2.IsFaulted || t2.IsCanceled)
			{
				messageQueue.Enqueue(delegate() {
					Toast.Instance.Show(Toast.Type.NO_CONNECTION);
				});

				return;
			}

			messageQueue.Enqueue(delegate() {
				Toast.Instance.Hide();
			});
		});
	}

	/// <summary>
	/// On failure or cancel, queues the NO_CONNECTION toast and never calls clb, so the caller's
	/// follow-up work is dropped.
	/// </summary>
	protected void GetServerTime(Action<DateTime> clb)
	{
		UnityEngine.Debug.Log("Getting server time");

		ParseCloud
			.CallFunctionAsync<DateTime>("server_time", new Dictionary<string, object>())
				.ContinueWith(delegate (Task<DateTime> t) {
					if(t.IsFaulted || t.IsCanceled)
					{
						messageQueue.Enqueue(delegate() {
							Toast.Instance.Show(Toast.Type.NO_CONNECTION);
						});

						return;
					}

					DateTime time = t.Result;

					UnityEngine.Debug.Log("Got server time: " + time);

					clb(time);
				});
	}

	protected void LoadPlayer()
	{
		UnityEngine.Debug.Log("Loading player");

		// Copies the saved fields into Player, hides the toast and signals the connection
		// callback.
		messageQueue.Enqueue(delegate() {
			Player.Instance.Balance = ParseUser.CurrentUser.Get<float>("balance");
			Player.Instance.Level = ParseUser.CurrentUser.Get<int>("level");
			Player.Instance.Points = ParseUser.CurrentUser.Get<int>("points");
			Player.Instance.PointCap = ParseUser.CurrentUser.Get<int>("levelCap");

			Toast.Instance.Hide();
			conClb();
		});

		GetServerTime((DateTime time) => {
			// Example: bonus1 stored at 10:00 plus 4 hours gives 14:00, so a server time of 14:00
			// queues the callback and 13:59 does not.
			if(time >= ParseUser.CurrentUser.Get<DateTime>("bonus1") + TimeSpan.FromSeconds(4 * 60 * 60)) //4 hours
			{
				messageQueue.Enqueue(delegate() {
					bonus1Clb();
				});
			}

			if(time >= ParseUser.CurrentUser.Get<DateTime>("bonus2") + TimeSpan.FromSeconds(12 * 60 * 60)) //12 hours
			{
				messageQueue.Enqueue(delegate() {
					bonus2Clb();
				});
			}

			// The daily bonus compares calendar days, not 24 hours. Stored day 100 at 23:00 and
			// current day 101 at 00:30 give dayDelta 1, so it fires. Across a new year, stored day
			// 365 and current day 1 give dayDelta -364 but yearDelta 1, so it fires too.
			DateTime t = ParseUser.CurrentUser.Get<DateTime>("bonus3");

			int dayb = t.DayOfYear;
			int dayc = time.DayOfYear;

			int yearb = t.Year;
			int yearc = time.Year;

			int dayDelta = dayc - dayb;
			int yearDelta = yearc - yearb;

			if(dayDelta >= 1 || yearDelta >= 1)
			{
				messageQueue.Enqueue(delegate() {
					bonus3Clb();
				});
			}
		});

		messageQueue.Enqueue(delegate() {
			ParseInstallation.CurrentInstallation["user"] = ParseUser.CurrentUser;
			ParseInstallation.CurrentInstallation.SaveAsync();
		});
	}

	public void Process()
	{
		messageQueue.Process();
	}

	/// <summary>
	/// Defaults for a new account. Every bonus starts at the signup time, so the first 4- and
	/// 12-hour bonuses wait their full period and the daily one waits for the next calendar day.
	/// </summary>
	protected void SetUserData(ParseUser user, DateTime time)
	{
		user["balance"] = 1000;
		user["points"] = 0;
		user["level"] = 0;
		user["levelCap"] = 0;
		user["bonus1"] = time;
		user["bonus2"] = time;
		user["bonus3"] = time;
		user["come_back"] = false;
	}
}
