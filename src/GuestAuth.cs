/*
 * Guest login flow: it logs out any current user, then logs in with the fixed guest credentials
 * from Settings. If that login fails, it creates the guest account with defaults stamped with
 * server time and signs it up. Either path ends in LoadPlayer.
 */
using System;
using Parse;
using System.Threading.Tasks;

public class GuestAuth : Auth {
	public GuestAuth(Action conClb, Action fourClb, Action twelveClb, Action twentyFourClb) : base(conClb, fourClb, twelveClb, twentyFourClb) {}

	public override void Authenticate()
	{
		string username = Settings.GUEST_USERNAME;
		string password = Settings.GUEST_PASSWORD;
		string email = Settings.GUEST_EMAIL;

		UnityEngine.Debug.Log("AuthGuest");

		ParseUser.LogOutAsync().ContinueWith(delegate (Task t) {
			UnityEngine.Debug.Log("Logging Out");

			if(t.IsFaulted || t.IsCanceled)
			{
				messageQueue.Enqueue(delegate() {
					Toast.Instance.Show(Toast.Type.NO_CONNECTION);
				});

				return null;
			}

			UnityEngine.Debug.Log("Logged Out");

			return ParseUser.LogInAsync(username, password);

		}).Unwrap().ContinueWith(delegate (Task<ParseUser> t) {
			UnityEngine.Debug.Log("Logging in");

			// Any login failure, not only a missing account, leads to a signup attempt; a failed
			// signup shows NO_CONNECTION and stops.
			if(t.IsFaulted || t.IsCanceled)
			{
				UnityEngine.Debug.Log("Logging faulted");
				UnityEngine.Debug.Log("Creating new user");

				ParseUser user = new ParseUser()
				{
					Username = username,
					Password = password,
					Email = email
				};

				GetServerTime((DateTime time) => {
					SetUserData(user, time);

					user.SignUpAsync().ContinueWith(delegate (Task t2) {
						if(t2.IsFaulted || t2.IsCanceled)
						{
							messageQueue.Enqueue(delegate() {
								Toast.Instance.Show(Toast.Type.NO_CONNECTION);
							});

							return;
						}

						UnityEngine.Debug.Log("Created");

						LoadPlayer();
					});
				});

				return;
			}

			LoadPlayer();
		});
	}
}
