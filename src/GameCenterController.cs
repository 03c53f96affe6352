using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterController : MonoBehaviour
{
    bool GameCenterState;
    string userInfo;
    void Start()
    {
    }

   
    void Update()
    {
        
    }

    void HandleAuthenticated(bool success)
    {
    }

    public bool OpenPaiHang()
    {
        return false;
    }

    public bool ReportScore(long score, string board)
    {
        return false;
    }

    /// <summary>
    /// 报告分数结果
    /// </summary>
    void HandleScoreReported(bool success)
    {
        Debug.Log("*** HandleScoreReported: success = " + success);
    }

}
