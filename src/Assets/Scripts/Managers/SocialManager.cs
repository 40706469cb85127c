/*
 * Reports achievements, leaderboard scores and shares through the native plugin's game-services
 * and sharing bindings. Scores are read from GameManager's totals at the time of each call.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class SocialManager : PersistentManager<SocialManager> {

    [Header("Leaderboards")]
    public string leaderboardLevelsID = "<LEADERBOARD_ID_LEVELS>";
    public string leaderboardStarsID = "<LEADERBOARD_ID_STARS>";
    public string leaderboardEndlessID = "<LEADERBOARD_ID_ENDLESS>";

    public void UnlockAchievement(string achievementID) {
        // The local flag avoids re-reporting achievements already known to be unlocked.
        if (GameManager.IsAchievementUnlockedLocal(achievementID)) {
            return;
        }

        // The achievement is reported at 100 percent progress. It is marked unlocked locally only
        // when the report succeeds, so a failed report is sent again on the next call.
        NPBinding.GameServices.ReportProgressWithGlobalID(achievementID, 100.0, (bool _success, string _error) => {
            if (_success) {
                GameManager.SetAchievementUnlockedLocal(achievementID);
            }
        });
    }

    void SubmitLeaderboardScore(string leaderboardID, long score) {
        // Scores are sent without a completion callback, so the result is not checked.
        NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardID, score, null);
    }

    public void SubmitLeaderboardScore_Levels() {
        SubmitLeaderboardScore(leaderboardLevelsID, GameManager.GetTotalFinishedLevelsCount());
    }

    public void SubmitLeaderboardScore_Stars() {
        SubmitLeaderboardScore(leaderboardStarsID, GameManager.GetTotalStarsCount());
    }

    public void SubmitLeaderboardScore_Endless() {
        SubmitLeaderboardScore(leaderboardEndlessID, GameManager.GetEndlessModeTopBlocks());
    }

    public void ShowAchievements() {
        NPBinding.GameServices.ShowAchievementsUI(null);
    }

    public void ShowLeaderboards() {
        // Opens the levels leaderboard, even though scores are also sent to the stars and endless
        // boards.
        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardLevelsID, null);
    }

    public void ShareTexture(string text, Texture2D texture) {
        ShareSheet shareSheet = new ShareSheet();
        shareSheet.Text = text;
        shareSheet.AttachImage(texture);

        NPBinding.Sharing.ShowView(shareSheet, null);
    }
}
