// Stand-in for the Facebook SDK for Unity: no sign-in service here. Init completes at once and Login
// signs in with this device's identity, as a person who accepts the login dialog would.
using System;
using UnityEngine;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Error { get; internal set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }
    public static string AccessToken { get; private set; }
    public static DateTime AccessTokenExpiresAt { get; private set; }

    public static void Init(InitDelegate onInitComplete)
    {
        IsInitialized = true;
        onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (!IsInitialized) { callback(new FBResult { Error = "FB.Init was not called" }); return; }
        IsLoggedIn = true;
        UserId = SystemInfo.deviceUniqueIdentifier;
        AccessToken = "token" + UserId;
        AccessTokenExpiresAt = DateTime.Now.AddDays(60);
        callback(new FBResult());
    }
}
