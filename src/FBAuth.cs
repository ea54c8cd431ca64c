using System;
using Parse;
using UnityEngine;

public class FBAuth : Auth {
	private Action conClb;
	private Action fourClb;
	private Action twelveClb;
	private Action twentyFourClb;

	public FBAuth(Action conClb, Action fourClb, Action twelveClb, Action twentyFourClb) : base(conClb, fourClb, twelveClb, twentyFourClb) {}

	public override void Authenticate()
	{
	}

	private void loggedIn()
	{
	}
}
