/*
 * Opens the leaderboard UI on release, first authenticating the local user when needed and showing
 * the board only after a successful sign-in.
 */
using UnityEngine;

public class LeaderboardButton : MenuButton
{
    protected override void onClick()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
