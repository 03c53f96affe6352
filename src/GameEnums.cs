/// <summary>
/// 广告SDK类型
/// </summary>
public enum enSDKType
{
    Admob,
    CSJ
}

/// <summary>
/// 广告类型
/// </summary>
public enum enAdType
{
    Banner,
    Interstitial,
    Rewarded,
    FullScreenAd
}

/// <summary>
/// 渠道
/// </summary>
public enum enChannelId
{
    a4399
}

/// <summary>
/// 游戏状态
/// </summary>
public enum enGameStatus
{
    Idel,
    Game,
    GameEnd
}
