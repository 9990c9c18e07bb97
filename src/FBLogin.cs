using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook login with the read permissions the game uses (profile and friends). The callback
/// runs whatever the outcome; callers check FB.IsLoggedIn.
/// </summary>
public static class FBLogin
{
    private static readonly List<string> readPermissions = new List<string> { "public_profile", "user_friends" };

    public static void PromptForLogin(Action callback)
    {
        FB.LogInWithReadPermissions(readPermissions, result => callback?.Invoke());
    }
}
