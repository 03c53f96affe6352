/*
 * Signs the local user in through the Unity Social API at start, and allows the leaderboard UI and
 * score reports only after that sign-in has succeeded.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterController : MonoBehaviour
{
    bool GameCenterState;
    string userInfo;
    void Start()
    {
        Social.localUser.Authenticate(HandleAuthenticated);
    }

   
    void Update()
    {
        
    }

    void HandleAuthenticated(bool success)
    {
        GameCenterState = success;
        if (success)
        {
            userInfo = Social.localUser.userName;
        }
    }

    public bool OpenPaiHang()
    {
        if (GameCenterState)
        {
            Social.ShowLeaderboardUI();
        }
        // Returns false, showing nothing, until HandleAuthenticated has received success.
        return GameCenterState;
    }

    public bool ReportScore(long score, string board)
    {
        if (GameCenterState)
        {
            // A true return means the report was sent, not that it succeeded; the result only
            // reaches the log.
            Social.ReportScore(score, board, HandleScoreReported);
        }
        return GameCenterState;
    }

    /// <summary>
    /// 报告分数结果
    /// </summary>
    void HandleScoreReported(bool success)
    {
        Debug.Log("*** HandleScoreReported: success = " + success);
    }

}
