/*
 * Keeps the live GameServiceManager in a static Instance set in Awake and forwards leaderboard and
 * achievement calls to LeaderboardManager and Social. GameData reaches it through Instance, so
 * this object must wake before those calls.
 */
using UnityEngine;
using GooglePlayGames;
using AppAdvisory.social;

// easy to manage different services should we add any. 
public class GameServiceManager : MonoBehaviour
{
    public static GameServiceManager Instance;

    void Awake() 
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        LeaderboardManager.Init();
    }

    public void ShowTopScores()
    {
        LeaderboardManager.ShowLeaderboardUI();
    }

    public void ShowAchievements()
    {
        Debug.Log("GSM: ShowAchievements");
        LeaderboardManager.ShowAchievementsUI();
    }

    public void PostTopScore(int score, bool forceSubmit = false)
    {
        LeaderboardManager.ReportScore(score);
    }

    public void UnlockAchievement(AchievementType achievement)
    {
        string achievementID = string.Empty;

        // Maps each achievement to its GPGSIds constant; unmapped types return without reporting.
        switch (achievement)
        {
            case AchievementType.SIDEKICK:
                achievementID = GPGSIds.achievement_sidekick;
                break;
            case AchievementType.HERO:
                achievementID = GPGSIds.achievement_hero;
                break;
            case AchievementType.BERSERKER:
                achievementID = GPGSIds.achievement_berserker;
                break;
            case AchievementType.SMASH:
                achievementID = GPGSIds.achievement_smash;
                break;
            case AchievementType.SHIELD:
                achievementID = GPGSIds.achievement_shield;
                break;
            default:
                return;
        }
        // Progress of 100 marks the achievement fully unlocked; the callback ignores the result.
        Social.ReportProgress(achievementID, 100, AchievementUnlockCB);
    }

    void AchievementUnlockCB(bool progressed) 
    {
    }
    
    public void RecordKill()
    {
        GameData.IncrementKills();
    }
}
