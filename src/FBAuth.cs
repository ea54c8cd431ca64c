/*
 * Facebook login flow: after the SDK initialises and asks the user for profile and email access,
 * the Facebook token signs in to Parse. An existing account, recognised by its balance field, is
 * loaded. A new one gets the defaults stamped with server time, is saved, and is then loaded.
 */
using System;
using Parse;
using System.Threading.Tasks;
using UnityEngine;

public class FBAuth : Auth {
	public FBAuth(Action conClb, Action fourClb, Action twelveClb, Action twentyFourClb) : base(conClb, fourClb, twelveClb, twentyFourClb) {}

	public override void Authenticate()
	{
		UnityEngine.Debug.Log("AuthFacebook");

		FB.Init(delegate() {
			FB.Login("public_profile,email", delegate(FBResult result) {
				// Runs whatever the login result is; loggedIn checks FB.IsLoggedIn itself.
				loggedIn();
			});
		});
	}

	private void loggedIn()
	{
		if(!FB.IsLoggedIn)
		{
			messageQueue.Enqueue(delegate() {
				Toast.Instance.Show(Toast.Type.NO_CONNECTION);
			});

			return;
		}

		ParseFacebookUtils.LogInAsync(FB.UserId, FB.AccessToken, FB.AccessTokenExpiresAt).ContinueWith(delegate (Task<ParseUser> t) {
			if(t.IsFaulted || t.IsCanceled)
			{
				messageQueue.Enqueue(delegate() {
					Toast.Instance.Show(Toast.Type.NO_CONNECTION);
				});

				return;
			}

			ParseUser user = t.Result;

			if(user.ContainsKey("balance"))
			{
				LoadPlayer();

				return;
			}

			GetServerTime((DateTime time) => {
				SetUserData(user, time);

				user.SaveAsync().ContinueWith(delegate (Task t2) {
					if(t2.IsFaulted || t2.IsCanceled)
					{
						messageQueue.Enqueue(delegate() {
							Toast.Instance.Show(Toast.Type.NO_CONNECTION);
						});

						return;
					}

					LoadPlayer();
				});
			});
		});
	}
}
