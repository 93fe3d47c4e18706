/*
 * Declares shared Play Games types: callbacks for incoming invitations and turn-based matches, and
 * the saved-game types. The saved-game types cover metadata, read sources, conflict strategies, a
 * conflict callback with its resolver, and status codes.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEditor;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The flag tells the handler whether the invitation should be accepted automatically.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation,
            bool shouldAutoAccept);
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match,
             bool shouldAutoLaunch);
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum DataSource
    {
        /** This will attempt to read from cache, then fallback to network. */
        ReadCacheOrNetwork,

        /** This forces a network read. */
        ReadNetworkOnly
    }

    /// <summary>
    /// Strategies for choosing between the original and the unmerged copy when a saved game
    /// conflicts.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
    }

    /// <summary>
    /// Receives both versions' metadata and bytes; the handler settles the conflict by passing one
    /// metadata to resolver.ChooseMetadata.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver,
        ISavedGameMetadata original, byte[] originalData,
        ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        string CoverImageURL { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    /// <summary>
    /// Positive codes are outcomes of the selection UI, and negative codes are errors.
    /// </summary>
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }

    /// <summary>
    /// Success is 1 and every error is negative, so a status above 0 means success.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4,
    }

    public interface IConflictResolver
    {
        /**
         * <summary>Resolves the conflict by selecting a saved game.</summary>
         *
         * <param name="chosenMetadata">The <c>ISavedGameMetadata</c> to
         * use.  This resolves the conflict.</param>
         *
         */
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
