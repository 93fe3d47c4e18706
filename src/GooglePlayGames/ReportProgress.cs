/*
 * Delegate type for reporting a progress value against an ID, with success or failure given back
 * through a callback.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEditor;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
             Action<bool> callback);
}
