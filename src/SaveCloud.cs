/*
 * Opens the cloud save with automatic conflict resolution that keeps the copy with the longest
 * playtime, then, by the saving flag, either commits the four EncryptedPlayerPrefs values as
 * comma-joined UTF-8 text or reads the data and hands it to Load. If the open fails, the callback
 * returns and nothing is read or written.
 */
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Keeps the progress in the player's cloud save as "coins,gems,level,troph", and reports the
/// trophies to the leaderboard.
/// </summary>
public class SaveCloud : MonoBehaviour
{
    public const string SaveName = "progress";
    public const string Leaderboard = "trophies";
    static readonly string[] Keys = { "coins", "gems", "level", "troph" };

    public void OpenSave(bool saving)
    {
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution(SaveName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, (status, game) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                return;
            }
            if (saving)
            {
                // Keys fixes the field order: coins 120, gems 5, level 3 and troph 40 give
                // "120,5,3,40", and a pref never set is written as 0.
                string data = string.Join(",", Array.ConvertAll(Keys, k => EncryptedPlayerPrefs.GetInt(k).ToString()));
                client.CommitUpdate(game, new SavedGameMetadataUpdate(), Encoding.UTF8.GetBytes(data), (s, g) => { });
            }
            else
            {
                client.ReadBinaryData(game, (s, data) => Load(s == SavedGameRequestStatus.Success ? data : null));
            }
        });
    }

    // A missing or damaged save changes nothing.
    void Load(byte[] data)
    {
        string[] values = data == null ? new string[0] : Encoding.UTF8.GetString(data).Split(',');
        int value;
        // Any field count other than four stops the loop at once; with four, a field that does not
        // parse is skipped and the rest are still written, so "10,x,3,7" leaves gems unchanged.
        for (int i = 0; i < Keys.Length && values.Length == Keys.Length; i++)
        {
            if (int.TryParse(values[i], out value))
            {
                EncryptedPlayerPrefs.SetInt(Keys[i], value);
            }
        }
    }

    public void UnlockLeaderBoard(int troph)
    {
        PlayGamesPlatform.Instance.ReportScore(troph, Leaderboard, ok => { });
    }
}
