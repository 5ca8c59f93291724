// Stands in for Google Play Games: always signed in; keeps cloud saves and reported scores in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        /// <summary>Cloud saves by file name (tests read and may clear them).</summary>
        public static readonly Dictionary<string, byte[]> Saves = new Dictionary<string, byte[]>();
        /// <summary>Scores reported, oldest first (tests read and may clear them).</summary>
        public static readonly List<(string Board, long Score)> Scores = new List<(string, long)>();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public ISavedGameClient SavedGame
        {
            get { return new SavedGameClient(); }
        }

        /// <summary>
        /// Every report succeeds here: the pair is recorded and the callback gets true before this
        /// returns, whereas Google Play Games sends it to the server and can answer false.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add((board, score));
            callback?.Invoke(true);
        }
    }

    public class PlayGamesUserProfile
    {
        protected PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) { }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime }
    public enum SavedGameRequestStatus { Success = 1 }
    public struct SavedGameMetadataUpdate { }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    class SavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            byte[] data;
            PlayGamesPlatform.Saves.TryGetValue(metadata.Filename, out data);
            completedCallback(SavedGameRequestStatus.Success, data ?? new byte[0]);
        }

        /// <summary>
        /// The metadata update is ignored, so no description or played time is kept; only a copy of
        /// the bytes is stored under the file name.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            PlayGamesPlatform.Saves[metadata.Filename] = (byte[])updatedBinaryData.Clone();
            callback?.Invoke(SavedGameRequestStatus.Success, metadata);
        }
    }
}
