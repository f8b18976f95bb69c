// Stand-in settings shared by the service stand-ins: the one local sign-in user and its friends, and a test's approval of the next purchase.
using System;

public static class StandInSettings
{
    static bool s_ApproveNextPurchase;

    // Id of the user that every sign-in stand-in signs in; none set means sign-in fails.
    public static string SignInUserId { get; set; } = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER_ID");

    // Display name of that user (the id is used when no name is set).
    public static string SignInUserName { get; set; } = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER_NAME");

    // That user's friends who play the game, as "id:name" pairs separated by commas (a bare id is its own name); none set means no friends.
    public static string SignInUserFriends { get; set; } = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER_FRIENDS");

    // Lets the next purchase succeed; one purchase only, then billing answers unpaid again.
    public static void ApproveNextPurchase()
    {
        s_ApproveNextPurchase = true;
    }

    internal static bool HasSignInUser
    {
        get { return !string.IsNullOrEmpty(SignInUserId); }
    }

    internal static string SignInDisplayName
    {
        get { return string.IsNullOrEmpty(SignInUserName) ? SignInUserId : SignInUserName; }
    }

    // Used by the billing stand-in: true once after ApproveNextPurchase, false otherwise.
    internal static bool TakePurchaseApproval()
    {
        bool approved = s_ApproveNextPurchase;
        s_ApproveNextPurchase = false;
        return approved;
    }
}
