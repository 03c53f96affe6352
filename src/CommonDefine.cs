/*
 * Keeps settings and progress in PlayerPrefs and adds helpers for random draws, a reversible XOR
 * text encoding, MD5 hashing, canvas coordinates and number formatting. Getters fall back to a
 * default when a key is absent: switches count as on, best score is 0, level record is
 * int.MaxValue and current level is 1. Save methods call PlayerPrefs.Save right after writing.
 * SaveCurrentLevel and SaveTotalScoreInRank write the static fields currentLevel and
 * totalScoreInRank, so those fields must hold the right values first. RandomWeightHit relies on
 * RandomHit(double[]), which relies on RandomInt.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class CommonDefine
{
    public const enChannelId channelId = enChannelId.a4399;

    #region 声音震动音乐等 开关相关
    public const string AudioKey = "AudioKey";                              //声音开关PlayerPrefs存储键值
    public const string MusicKey = "MusicKey";                              //音乐开关PlayerPrefs存储键值
    public const string VibrateKey = "VibrateKey";                          //震动开关PlayerPrefs存储键值
    #endregion

    public const string BestScoreKey = "BestScoreKey";                      //最高得分PlayerPrefs存储键值
    const string HaoPingKey = "HaoPingKey";                                 //好评PlayerPrefs存储键值
    const string GameCountKey = "GameCountKey";                             //游戏次数PlayerPrefs存储键值
    const string CurrentLevelKey = "CurrentLevelKey3";                      //当前游戏关卡PlayerPrefs存储键值
    const string GuideShowKey = "GuideShowKey21";                           //引导是否完成PlayerPrefs存储键值
    const string LevelRecordKey = "LevelRecordKey";                         //关卡记录PlayerPrefs存储键值
    const string TotalScoreInRank = "TotalScoreInRank";                     //记录在排行榜中的积分 

    public static int guideShowCount = 0;                                    //引导关卡在游戏内显示次数
    public static int totalScoreInRank;                                      //记录到排行榜中积分
    public static int levelRecord;                                           //关卡记录，通关时间
    /// <summary>
    /// Nothing in this class loads GetCurrentLevel into this field. PassLevel adds 1 to whatever
    /// the field holds, so if it was never set the saved level becomes 1.
    /// </summary>
    public static int currentLevel;                                          //当前关卡，每通过一次引导关卡+1
    public static bool isLevelPass;                                          //这一关是否被通过

    public static bool isShowAd = true;                                      // 是否展示广告
    public const string isShowAdKey = "isShowAdKey";                             // 是否过了审核期

    public  const  string AppId = "YOUR_APP_ID";                                   //媒体ID
    public  const  int GameLevelCount = 100;                                 //游戏总关卡数


    /// <summary>
    /// 初始化游戏数据
    /// </summary>
    public static void InitGameData()
    {
        // Ads show only while the isShowAdKey entry is absent. Only the key's presence is checked,
        // never its stored value.
        isShowAd = !PlayerPrefs.HasKey(isShowAdKey);
    }

    #region 存储 读取 声音震动音乐等 开关相关功能
    /// <summary>
    /// 是否完成新手引导
    /// </summary>
    public static bool IsCompleteGuide()
    {
        // This requires the guide counter written by SaveGuideCount to equal exactly 2, whereas
        // IsGuideFinished accepts any value above 1.
        if (PlayerPrefs.HasKey(GuideShowKey) && PlayerPrefs.GetInt(GuideShowKey) == 2)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 声音是否打开
    /// </summary>
    /// <returns> bool:true(开启) or false(关闭)</returns>
    public static bool IsOpenAudio()
    {
        // A missing key counts as on, so a fresh install starts with sound enabled. Any stored
        // value other than 1 counts as off.
        if (!PlayerPrefs.HasKey(AudioKey) || PlayerPrefs.GetInt(AudioKey) == 1)
            return true;
        return false;
    }

    /// <summary>
    /// 保存声音配置
    /// </summary>
    /// <param name="isOpen">声音是否开启</param>
    public static void SaveAudio(bool isOpen)
    {
        PlayerPrefs.SetInt(CommonDefine.AudioKey, isOpen ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 音乐是否打开
    /// </summary>
    /// <returns>bool:true(开启) or false(关闭)</returns>
    public static bool IsOpenMusic()
    {
        // Music uses the same default-on rule as sound.
        if (!PlayerPrefs.HasKey(CommonDefine.MusicKey) || PlayerPrefs.GetInt(CommonDefine.MusicKey) == 1)
            return true;
        return false;
    }

    /// <summary>
    /// 保存音乐配置
    /// </summary>
    /// <param name="isOpen">音乐是否开启</param>
    public static void SaveMusic(bool isOpen)
    {
        PlayerPrefs.SetInt(CommonDefine.MusicKey, isOpen ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 震动是否打开
    /// </summary>
    /// <returns>bool:true(开启) or false(关闭)</returns>
    public static bool IsOpenVibrate()
    {
        // Vibration uses the same default-on rule as sound.
        if (!PlayerPrefs.HasKey(CommonDefine.VibrateKey) || PlayerPrefs.GetInt(CommonDefine.VibrateKey) == 1)
            return true;
        return false;
    }

    /// <summary>
    /// 保存震动配置
    /// </summary>
    /// <param name="isOpen">震动是否开启</param>
    public static void SaveVibrate(bool isOpen)
    {
        PlayerPrefs.SetInt(CommonDefine.VibrateKey, isOpen ? 1 : 0);
        PlayerPrefs.Save();
    }
    #endregion












    /// <summary>
    /// 获取最高分
    /// </summary>
    public static int GetBestSocre()
    {
        if (PlayerPrefs.HasKey(CommonDefine.BestScoreKey))
            return PlayerPrefs.GetInt(CommonDefine.BestScoreKey);
        return 0;
    }

    /// <summary>
    /// 保存最高分(不是最高分不保存，小于等于最高分不保存)
    /// </summary>
    public static void SaveBestScore(int score)
    {
        // Only a strictly higher score is stored. While no best score exists, any score of 0 or
        // below is dropped because the stored best defaults to 0.
        if (score <= GetBestSocre())
            return;
        PlayerPrefs.SetInt(CommonDefine.BestScoreKey, score);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取关卡记录
    /// </summary>
    /// <param name="thisLevelCount">关卡</param>
    public static int GetLevelRecord(int thisLevelCount)
    {
        // Each level has its own key, formed by appending the level number, e.g. level 5 uses
        // LevelRecordKey5.
        if (PlayerPrefs.HasKey(LevelRecordKey + thisLevelCount))
            return PlayerPrefs.GetInt(LevelRecordKey + thisLevelCount);
        // int.MaxValue means no record yet, so SaveLevelRecord accepts any first pass time.
        return int.MaxValue;
    }

    public static void SaveLevelRecord(int thisLevelCount,int gamePassTime)
    {
        // A lower time is better, so a time is stored only if it beats the record. An equal time
        // is ignored.
        if (gamePassTime >= GetLevelRecord(thisLevelCount))
            return;
        PlayerPrefs.SetInt(LevelRecordKey+thisLevelCount, gamePassTime);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// 获取在排行榜中积分
    /// </summary>
    public static int GetTotalScoreInRank()
    {
        if (PlayerPrefs.HasKey(CommonDefine.TotalScoreInRank))
            return PlayerPrefs.GetInt(CommonDefine.TotalScoreInRank);
        return 0;
    }

    public static void SaveTotalScoreInRank()
    {
        // The value written comes from the static field, not a parameter, so update
        // totalScoreInRank before calling this.
        PlayerPrefs.SetInt(CommonDefine.TotalScoreInRank, totalScoreInRank);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取游戏次数
    /// </summary>
    public static int GetGameCount()
    {
        if (PlayerPrefs.HasKey(CommonDefine.GameCountKey))
            return PlayerPrefs.GetInt(CommonDefine.GameCountKey);
        return 0;
    }

    public static void SaveGameCount()
    {
        // Each call adds one to the stored count, so the first call stores 1.
        PlayerPrefs.SetInt(CommonDefine.GameCountKey, GetGameCount() + 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 引导关游戏次数/引导步数
    /// </summary>
    public static int GetGuideCount()
    {
        if (PlayerPrefs.HasKey(CommonDefine.GuideShowKey))
        {
            return PlayerPrefs.GetInt(CommonDefine.GuideShowKey);
        }

        return 0;
    }

    public static void SaveGuideCount(int count)
    {
        PlayerPrefs.SetInt(CommonDefine.GuideShowKey, count);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 判断引导关是否完成
    /// </summary>
    public static bool IsGuideFinished()
    {
        if (PlayerPrefs.HasKey(CommonDefine.GuideShowKey) && PlayerPrefs.GetInt(CommonDefine.GuideShowKey) > 1)
        {
            return true;
        }

        return false;
    }





    /// <summary>
    /// 保存好评状态
    /// </summary>
    public static void SaveHaoPing()
    {
        // The stored 0 is never read, because IsHaoPing only checks that the key exists.
        PlayerPrefs.SetInt(CommonDefine.HaoPingKey, 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取好评状态
    /// </summary>
    public static bool IsHaoPing()
    {
        return PlayerPrefs.HasKey(CommonDefine.HaoPingKey);
    }

    /// <summary>
    /// 获取当前关卡
    /// </summary>
    public static int GetCurrentLevel()
    {
        if (PlayerPrefs.HasKey(CommonDefine.CurrentLevelKey))
        {
            return PlayerPrefs.GetInt(CommonDefine.CurrentLevelKey);
        }

        return 1;
    }

    /// <summary>
    /// 通过关卡 +1
    /// </summary>
    public static void PassLevel()
    {
        currentLevel += 1;
        isLevelPass = true;
        SaveCurrentLevel();
    }

    /// <summary>
    /// 保存当前关卡
    /// </summary>
    public static void SaveCurrentLevel()
    {
        PlayerPrefs.SetInt(CommonDefine.CurrentLevelKey, currentLevel);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取一个UGUI的画布的节点的绝对坐标(不是屏幕坐标)
    /// //可用于转换射线检测结果坐标
    /// </summary>
    public static Vector3 GetCanvasPosition(Canvas canvas, Vector3 screenPosition)
    {
        // A null camera is what Unity expects for a Screen Space - Overlay canvas. The returned
        // point is local to the canvas RectTransform, with z set to 0 by the Vector2 to Vector3
        // conversion.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPosition, null, out Vector2 localPosition);
        return localPosition;
    }
    #region 随机相关
    /// <summary>
    /// 随机取个整型范围内的数
    /// </summary>
    /// <param name="min">闭区间内包括min</param>
    /// <param name="max">闭区间内包括max</param>
    public static int RandomInt(int min, int max)
    {
        // A fresh Guid hash seeds each System.Random, so calls made within the same clock tick
        // still get different seeds.
        System.Random random = new System.Random(Guid.NewGuid().GetHashCode());
        return random.Next(min, max + 1); //这个函数从前开后闭,所以为了兼容风格,所以把开区间转闭区间了.
    }

    /// <summary>
    /// 随机缩小到100万内均匀取数 
    /// </summary>
    /// <param name="rate">概率(0-1.0]</param>
    /// <returns>是否命中</returns>
    public static bool RandomHit(float rate)
    {
        int divisor = 1000000;
        // The draw is 1 to 1000000, so a rate of 0.25 hits when the draw is at most 250000, a 25%
        // chance. A rate of 0 never hits and a rate of 1 always hits.
        if (RandomInt(1, divisor) <= rate * divisor)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 暴力算法:随机缩小到100万内均匀取数 
    /// </summary>
    /// <param name="rates">一个浮点数数组,tips:每个index对应一个rate,数值总和必须要小于等于1.0</param>
    /// <returns>rates中被hit到的index</returns>
    public static int RandomHit(double[] rates)
    {
        int divisor = 1000000;
        int toHit = RandomInt(1, divisor);
        int range = 0;
        // Each index owns the next slice of 1 to 1000000 after the slices before it. For example,
        // rates {0.2, 0.5} give index 0 for draws 1-200000 and index 1 for draws 200001-700000.
        for (int i = 0; i < rates.Length; i++)
        {
            if (toHit <= rates[i] * divisor + range)
            {
                return i;
            }
            // The cast truncates each accumulated boundary to a whole number.
            range = (int)(range + rates[i] * divisor);
        }
        // A draw beyond the summed slices lands here and yields index 0.
        return 0;
    }

    /// <summary>
    /// 非均匀整数随机取得数
    /// </summary>
    /// <param name="min">最小值  整数</param>
    /// <param name="max">最大值  整数</param>
    /// <param name="weight"> 非均匀取数的参数.直接影响接下来随机出来的数字.值越大,随机出大数那边的概率就相对越小(给出的值在0.0-1.0之间有一个最佳值,否则随机后就只能出极端的数字了)</param>
    /// <returns>min到max闭区间之间的一个非均匀随机取得数</returns>
    public static int RandomWeightHit(int min, int max, float weight = 1.0f)
    {
        double totalWeight = 0;
        //算权重的和
        for (int i = min; i <= max; i++)
        {
            // With the default weight of 1, each value weighs itself, so min 1 and max 3 give a
            // total of 6.
            totalWeight += Math.Pow(i, weight);
        }
        //每个数的权重除以总和,换算成随机这部分所占比例.再存入数组里面.
        double[] increment = new double[max - min + 1];
        for (int i = min; i <= max; i++)
        {
            //注意了:这里需要反序来存增量表,
            //比如min~max指max是17,算出在随机数组(下一步算出)上的比例是0.07,min是案例代码的0,那么0z被hit到时,应该是17才对, 而不是0.
            increment[max - i] = Math.Pow(i, weight) / totalWeight;
        }
        //根据增量表来随机获得一个数. 
        return RandomHit(increment) + min;

    }
    #endregion

    #region 加密相关
    /// <summary>
    /// XOR with the same cycling key bytes reverses itself, and DeCrypt relies on this by calling
    /// the method again. A non-empty source with an empty key throws DivideByZeroException at the
    /// modulo.
    /// </summary>
    private static string XOR(string strSource, string key)
    {
        byte[] bKey = Encoding.Unicode.GetBytes(key);
        byte[] bSource = Encoding.Default.GetBytes(strSource);
        for (int i = 0; i < bSource.Length; i++)
        {
            bSource[i] = (byte)(bSource[i] ^ bKey[i % bKey.Length]);
        }
        return Encoding.Default.GetString(bSource);

    }
    public static string EnCrypt(string strSource, string key)
    {
        string strReturn = XOR(strSource, key);
        byte[] cryptHex = Encoding.Default.GetBytes(strReturn);
        strReturn = string.Empty;
        foreach (byte b in cryptHex)
        {
            // Each byte becomes exactly three decimal digits, e.g. 7 becomes 007 and 200 stays
            // 200. That fixed width lets DeCrypt split the text back into three-character groups.
            strReturn += string.Format("{0:D3}", b);
        }

        return strReturn;
    }

    public static string DeCrypt(string strDest, string key)
    {
        // A length that is not a multiple of three cannot come from EnCrypt, so such input returns
        // an empty string.
        if (strDest.Length % 3 != 0)
        {
            return string.Empty;
        }
        int len = strDest.Length / 3;
        byte[] cryptHex = new byte[len];
        for (int i = 0; i < len; i++)
        {

            // Each group parses back to one byte. A group above 255 or containing non-digits makes
            // Convert.ToByte throw.
            cryptHex[i] = Convert.ToByte(strDest.Substring(i * 3, 3));
        }
        string strReturn = Encoding.Default.GetString(cryptHex);

        return XOR(strReturn, key);
    }
    #endregion

    #region MD5相关
    /// <summary>
    /// MD5加密
    /// </summary>
    /// <param name="text">原始文字</param>
    public static string MD5Code(string text)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashdata = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
        md5.Clear();
        // BitConverter writes dash-separated uppercase hex pairs, so removing the dashes leaves a
        // 32-character uppercase hex digest.
        return BitConverter.ToString(hashdata).Replace("-", "");
    }

    #endregion

    #region 数字/字符串相关
    /// <summary>
    /// 将1万以上的数字显示为xxx万xxxx
    /// </summary>
    public static string NumberToString(long number)
    {
        string str = number.ToString();
        // E.g. 123456 gives "12万3456", 120000 gives "12万", 10005 gives "1万0005". Values below
        // 10000, including negatives, print unchanged.
        if (number >= 10000)
        {
            int wan = (int)(number / 10000);
            int ten = (int)(number % 10000);
            str = wan + "万";
            if (ten != 0)
            {
                str += ten.ToString("D4");
            }
        }
        return str;
    }
    #endregion
}
