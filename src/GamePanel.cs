/*
 * Plays a tile-matching game on a cube: ReadGameItemList parses the level table, then CreatRubik
 * covers six faces with jieCount by jieCount tiles, shuffles them into equal groups and gives each
 * group one material. Short taps build a selection of tiles sharing a material index, and a
 * selection of the group size is hidden, removed from mahjongList and scored. TimeCutDownAni runs
 * the clock and stars, and CheckGameOver, called from it and after every tap, ends the level as a
 * win once mahjongList is empty or a loss past the limit. Drags, zoom and preset buttons move the
 * camera and cube holder, and a first-level guide restricts input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Receives pointer and drag events from the EventSystem: short taps pick tiles through a physics
/// raycast, while drags rotate the holder that carries the cube.
/// </summary>
public class GamePanel : MonoBehaviour,IPointerDownHandler,IBeginDragHandler,IDragHandler,IEndDragHandler,IPointerUpHandler
{
    
    public MahjongInformation mahjongPrefeb;
    public List<Material> mahjongMaterialList = new List<Material>();//不同麻将对应的材质球
    public List<Sprite> mahjongSpriteList = new List<Sprite>();
    /// <summary>
    /// One int list per line of the level table; CreatRubik picks the entry at currentLevel - 1.
    /// </summary>
    [HideInInspector]
    public List<List<int>> levelItemList = new List<List<int>>();
    /// <summary>
    /// Tiles still on the cube; a tile leaves this list when its group is completed, so an empty
    /// list means every tile was cleared.
    /// </summary>
    [HideInInspector]
    public List<MahjongInformation> mahjongList = new List<MahjongInformation>();//所有麻将的List
    [HideInInspector]
    public List<Transform> mahjongGroupTraList = new List<Transform>();//所有组保存在根物体下Transform的List
    /// <summary>
    /// mahjongGroupList[i] holds the tiles parented under mahjongGroupTraList[i]; SetMahjongGroup
    /// fills both lists in the same order.
    /// </summary>
    [HideInInspector]
    public List<List<MahjongInformation>> mahjongGroupList = new List<List<MahjongInformation>>();
    /// <summary>
    /// A fresh instance of rubikTraPrefeb is made for each level under rubikTraHolder; drags,
    /// presets and the guide rotate the holder, not this object.
    /// </summary>
    [HideInInspector]
    public Transform rubikTra;//魔方的持有者
    public Transform rubikTraPrefeb;
    public Transform rubikTraHolder;//魔方的持有者的持有者

    [HideInInspector]
    public int destroyCountNeeds;//当前关卡需要移除的麻将的个数

    private Vector3 endMousePosition;
    [HideInInspector]
    public int jieCount;//当前等级
    /// <summary>
    /// Spacing between tile centres. It also scales the camera distance, so larger grids are viewed
    /// from farther away.
    /// </summary>
    private float mahjongWidth = 0.48f;//麻将在世界坐标中大小
    private bool isMouseDown;
    private Vector3 lastTouchPosition;


    public Text currentCompletionRateMahjongText;
    public Image currentMahjongImg;
    public Text currentScoreText;
    [HideInInspector]
    public int currentScore;

    public Image remindTimeImg;
    [HideInInspector]
    public float passTime;
    /// <summary>
    /// Row of levelItemList for the current level. Index 0 is tiles per face edge and 1 is tiles
    /// per group. Indices 3 to 5 are star time thresholds in seconds and 6 is the time limit; the
    /// code compares them as rising values.
    /// </summary>
    [HideInInspector]
    public List<int> currentLevelConfigData = new List<int>();

    private float rotateSpeed = 10f;
    /// <summary>
    /// Tiles selected so far in the current match attempt; every entry shares the
    /// thisMeshRenderIndex of element 0.
    /// </summary>
    List<MahjongInformation> currentControlMahjongList = new List<MahjongInformation>();//当前组麻将

    /// <summary>
    /// All three values are negative camera z positions. Max is the farthest, starting distance and
    /// Min is the nearest allowed when zooming in.
    /// </summary>
    private float cameraPosZMax;
    private float cameraPosZMin;
    private float cameraPosZNormal;
    public Transform sceneCameraTra;
    private float cameraMoveSpeed = 1.5f;

    public Coroutine enlargeCor;
    public Coroutine narrowCor;

    public List<Image> gameStarList = new List<Image>();
    public Sprite starOnSprite;
    public Sprite starOffSprite;

    [HideInInspector]
    public int totalMahjongCount;//当前关卡麻将总个数
    [HideInInspector]
    public int finallyScoreGet;//最终得分
    [HideInInspector]
    public float percentCount;//最终得分比例

    public Transform clockTra;
    public Transform clockMinuteHandTra;
    public Tween minuteTween;

    public Transform clockSecendHandTra;
    public Tween secendTween;

    private float pointDownTime;

    private float rubikOffsetAngle;//为了避免底部由于上方偏移而产生的细节变化

    #region 视角切换
    /// <summary>
    /// Next preset used by OnAdjustRubikButtonClick, from 1 to 6; it is reset to 1 for each new
    /// cube and after every drag.
    /// </summary>
    private int adjustIndex = 1;
    #endregion


    #region 新手引导
    /// <summary>
    /// Tiles the guide hand points at in steps one and two. The second is taken from the first
    /// tile's group, so both share a material.
    /// </summary>
    private Transform guideClickFirstTra;
    private Transform guideClickSecendTra;

    /// <summary>
    /// While true, taps accept only the current guide tile, and drag, zoom, restart and
    /// preset-angle input is ignored.
    /// </summary>
    [HideInInspector]
    public bool isGuideShowOn;
    #endregion
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// 显示三颗星
    /// </summary>
    public void GameStarShowOn()
    { 
        // Resets every star to lit. TimeCutDownAni calls this at start so that stars dimmed in an
        // earlier level light up again.
        foreach(Image tempImg in gameStarList)
        {
            tempImg.sprite = starOnSprite;
        }
    }
  
    /// <summary>
    /// 根据时间刷新游戏星
    /// </summary>
    private void RefreshGameStar()
    {
        // Stars go out from the last one backwards, and the nesting means star 1 can only dim
        // after star 2. With thresholds 30, 45 and 60, a passTime of 50 leaves only star 0 lit.
        if(passTime > currentLevelConfigData[3])
        {
            gameStarList[2].sprite = starOffSprite;
            if (passTime > currentLevelConfigData[4])
            {
                gameStarList[1].sprite = starOffSprite;
                if (passTime > currentLevelConfigData[5])
                {
                    gameStarList[0].sprite = starOffSprite;
                }
            }
        }
    }

    /// <summary>
    /// 初始化时钟的Tween动画
    /// </summary>
    public void InitClockTween()
    {
        // The minute hand turns 180 degrees every 10 s and the second hand every 1 s. Incremental
        // loops keep adding turns, so a full revolution takes 20 s and 2 s.
        minuteTween = clockMinuteHandTra.DOBlendableLocalRotateBy(new Vector3(0, 0, -180), 10, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        // Auto-kill is off and the tweens start paused, so the same tweens can be resumed and
        // paused for each countdown. This must run before TimeCutDownAni, which calls Play on
        // them.
        minuteTween.SetAutoKill(false);
        minuteTween.Pause();

        secendTween = clockSecendHandTra.DOBlendableLocalRotateBy(new Vector3(0, 0, -180), 1, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        secendTween.SetAutoKill(false);
        secendTween.Pause();

    }

    /// <summary>
    /// 播放时间倒计时，时钟表针抖动
    /// </summary>
    /// <returns></returns>
    public IEnumerator TimeCutDownAni()
    {
        // passTime counts seconds since this coroutine started, and remindTime starts at the limit
        // in index 6.
        float startTime = Time.time;
        float remindTime = currentLevelConfigData[6];

        GameStarShowOn();

        bool isDaoJiShiPlayed = false;
        // Hands are set back to upright before the looping relative rotations resume for this
        // level.
        clockMinuteHandTra.localRotation = Quaternion.identity;
        clockSecendHandTra.localRotation = Quaternion.identity;

        minuteTween.Play();
        secendTween.Play();

        do
        {
            // Ticks once per physics step and recomputes passTime and the fill bar, which is 1 at
            // the start and 0 at the limit. With a limit of 90, a passTime of 45 gives a
            // fillAmount of 0.5.
            yield return new WaitForFixedUpdate();
            passTime = Time.time - startTime;
            remindTime = currentLevelConfigData[6]-passTime;
            remindTimeImg.fillAmount = remindTime / currentLevelConfigData[6];

            RefreshGameStar();

            // The flag starts the final-ten-seconds effect only once per countdown.
            if(!isDaoJiShiPlayed && remindTime<=10)
            {
                GameManager.gameManagerInstace.audioManager.PlayDaoJiShiAudio();
                StartCoroutine(TenSecendsCutAni());
                isDaoJiShiPlayed = true;
            }

        } while (remindTime > 0);

        // Reached when passTime is at or past the limit. The hands stop, and CheckGameOver then
        // takes its failure branch unless the level was already won. The handle GameManager keeps
        // for this coroutine is cleared.
        minuteTween.Pause();
        secendTween.Pause();

        CheckGameOver();
        GameManager.gameManagerInstace.timeCutDownCor = null;

    }

    /// <summary>
    /// 最后十秒抖动计时器表针，播放矿石音效
    /// </summary>
    /// <returns></returns>
    private IEnumerator TenSecendsCutAni()
    {
        // Shakes the clock for the full 10 s with strength 3, vibrato 10, randomness 90, no
        // snapping and no fade-out. Meanwhile the loop plays the countdown sound once per second,
        // 10 times.
        clockTra.DOShakePosition(10, 3, 10, 90, false, false);
        int index = 0;
        do
        {
            GameManager.gameManagerInstace.audioManager.PlayDaoJiShiAudio();
            index++;
            yield return new WaitForSeconds(1);
        } while (index < 10);
    }

    /// <summary>
    /// 读取配置文件
    /// </summary>
    public void ReadGameItemList()
    {
        // Loads Resources/GameItems/LevelItem as a text asset. If it is missing, the method
        // returns and levelItemList stays empty.
        TextAsset gameConfigData = Resources.Load("GameItems/LevelItem") as TextAsset;
        if (gameConfigData == null)
        {
            return;
        }
        // Rows must be separated by CRLF with no blank lines. Every comma-separated field must
        // parse as an int, since int.Parse throws on anything else.
        string[] lines = gameConfigData.text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
        foreach (string level in lines)
        {
            List<int> singleLevelList = new List<int>();
            string[] dataString = level.Split(',');
            for (int i = 0; i < dataString.Length; i++)
            {
                singleLevelList.Add(int.Parse(dataString[i]));
            }
            levelItemList.Add(singleLevelList);
        }
    }

    /// <summary>
    /// 创建魔方
    /// </summary>
    public void CreatRubik()
    {
        // Clears the previous cube first. On the first level there is no cube yet, and that method
        // returns at once.
        DestroyPreviousData();

        // Levels are 1-based, so level 1 reads row 0.
        currentLevelConfigData = levelItemList[CommonDefine.currentLevel - 1];
        jieCount = currentLevelConfigData[0];

        // Six faces of jieCount by jieCount tiles, so a jieCount of 3 gives 54.
        totalMahjongCount = jieCount * jieCount * 6;

        // Camera distance grows with cube size: a jieCount of 3 gives z = -3 * 0.48 * 3 = -4.32.
        cameraPosZNormal = -jieCount * mahjongWidth * 3f;

        sceneCameraTra.localPosition = new Vector3(sceneCameraTra.localPosition.x, sceneCameraTra.localPosition.y, cameraPosZNormal);

        // The holder is lifted by the camera distance times this angle's tangent. For z = -4.32
        // the lift is 4.32 * 0.0868, about 0.375, and the zoom coroutines keep the same ratio.
        rubikOffsetAngle = Mathf.Atan(0.08680555f);

        float move = Mathf.Abs(cameraPosZNormal * Mathf.Tan(rubikOffsetAngle));

        rubikTraHolder.localPosition = new Vector3(0, move, 0);
      
        // Zoom range: the starting position is the farthest point, and zooming in stops at 40% of
        // that distance, -1.728 for a jieCount of 3.
        cameraPosZMax = cameraPosZNormal * 1f;
        cameraPosZMin = cameraPosZNormal * 0.4f;

        // The cube root is re-created at the holder's origin. Tiles must exist before
        // CreatMahjongGroup runs, because grouping shuffles mahjongList.
        rubikTra = Instantiate(rubikTraPrefeb, rubikTraHolder);
        rubikTra.localPosition = Vector3.zero;
        rubikTra.localRotation = Quaternion.identity;

        CreatMahjong();
        CreatMahjongGroup();

        // A new cube restarts the preset-angle cycle from its first orientation.
        adjustIndex = 1;
    }

    /// <summary>
    /// 创建魔方麻将
    /// </summary>
    public void CreatMahjong()
    {
        // The forward face is built first, so on a guided first level the first forward tile
        // becomes the guide's first target.
        CreatForwardMahjong();
        CreatBackwardMahjong();
        CreatUpMahjong();
        CreatDownMahjong();
        CreatLeftMahjong();
        CreatRightMahjong();
    }

    private void CreatForwardMahjong()
    {
        // Centres start half the grid width below zero and step by mahjongWidth. The loop bound
        // n*w/2 sits half a step past the last centre, so float drift adds no extra row: for n = 3
        // the values are -0.48, 0 and 0.48, and 0.96 stops at 0.72. The 0.02 offset moves tiles
        // just off the face plane.
        float posX = -(jieCount - 1) * mahjongWidth*0.5f;
        float posY = -(jieCount - 1) * mahjongWidth * 0.5f;
        float posZ = -0.02f - jieCount * mahjongWidth * 0.5f;
        int i = 0;
        for (float a = posX; a < jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posY; b < jieCount * mahjongWidth * 0.5f; b = b + mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(a, b, posZ);
                mahjong.transform.localRotation = Quaternion.Euler(-90, -90, 0);
                mahjong.gameObject.name = "Forward" + i;

                #region 新手引导相关
                // On level 1 with the guide unfinished, the first forward tile becomes the first
                // guide target, and the null check stops later tiles from replacing it.
                if (!CommonDefine.IsGuideFinished() && CommonDefine.currentLevel == 1)
                {
                    if(guideClickFirstTra == null)
                        ShowFirstGuideAni(mahjong.transform);
                }
                #endregion
                mahjongList.Add(mahjong);
                i++;
            }
        }
    }
    private void CreatBackwardMahjong()
    {

        float posX = -(jieCount - 1) * mahjongWidth * 0.5f;
        float posY = -(jieCount - 1) * mahjongWidth * 0.5f;
        // Mirrors the forward face on the +z side. Its rotation differs from the forward tiles by
        // 180 degrees about y.
        float posZ = 0.02f + jieCount * mahjongWidth * 0.5f;
        int i = 0;
        for (float a = posX; a < jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posY; b < jieCount * mahjongWidth * 0.5f; b = b + mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(a, b, posZ);
                mahjong.transform.localRotation = Quaternion.Euler(-90, 90, 0);
                mahjongList.Add(mahjong);
                mahjong.gameObject.name = "Back" + i;
                i++;
            }
        }
    }
    private void CreatUpMahjong()
    {
        float posX = -(jieCount - 1) * mahjongWidth * 0.5f;
        // Top face: tiles sit at y = n*w/2 + 0.02 and span x and z with the same centring as the
        // forward face.
        float posY = 0.02f + jieCount * mahjongWidth * 0.5f;
        float posZ = -(jieCount - 1) * mahjongWidth * 0.5f;

        int i = 0;
        for (float a = posX; a < jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posZ; b < jieCount * mahjongWidth * 0.5f; b = b + mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(a, posY, b);
                mahjong.transform.localRotation = Quaternion.Euler(0, 0, -90);
                mahjongList.Add(mahjong);
                mahjong.gameObject.name = "up" + i;

                i++;
            }
        }
    }
    private void CreatDownMahjong()
    {
        float posX = -(jieCount - 1) * mahjongWidth * 0.5f;
        // The bottom face mirrors the top one below the cube.
        float posY = -0.02f - jieCount * mahjongWidth * 0.5f;
        float posZ = -(jieCount - 1) * mahjongWidth * 0.5f;

        int i = 0;
        for (float a = posX; a < jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posZ; b < jieCount * mahjongWidth * 0.5f; b = b + mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(a, posY, b);
                mahjong.transform.localRotation = Quaternion.Euler(0, 0, 90);
                mahjongList.Add(mahjong);
                mahjong.gameObject.name = "Down" + i;
                i++;
            }
        }
    }
    private void CreatLeftMahjong()
    {
       
        // Side faces count y upwards and z downwards from (n-1)*w/2. The <= and >= bounds still
        // sit half a step beyond the last centre, so each face again gets n by n tiles.
        float posX = -0.02f - jieCount * mahjongWidth * 0.5f;
        float posY = -(jieCount - 1) * mahjongWidth * 0.5f;
        float posZ = (jieCount - 1) * mahjongWidth * 0.5f;
        
        int i = 0;
        for (float a = posY; a <=jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posZ; b >= -jieCount * mahjongWidth * 0.5f; b = b - mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(posX, a, b);
                mahjong.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                mahjongList.Add(mahjong);
                mahjong.gameObject.name = "Left" + i;

                i++;
            }
        }
    }
    private void CreatRightMahjong()
    {
        // Right face at +x; its tiles differ from the left tiles only by a 180-degree z angle.
        float posX = 0.02f + jieCount * mahjongWidth * 0.5f;
        float posY = -(jieCount - 1) * mahjongWidth * 0.5f;
        float posZ = (jieCount - 1) * mahjongWidth * 0.5f;

        int i = 0;
        for (float a = posY; a <= jieCount * mahjongWidth * 0.5f; a = a + mahjongWidth)
        {
            for (float b = posZ; b >= -jieCount * mahjongWidth * 0.5f; b = b - mahjongWidth)
            {
                MahjongInformation mahjong = Instantiate(mahjongPrefeb, rubikTra);
                mahjong.transform.localPosition = new Vector3(posX, a, b);
                mahjong.transform.localRotation = Quaternion.Euler(-90, 0, 180);
                mahjongList.Add(mahjong);
                mahjong.gameObject.name = "Left" + i;
                i++;
            }
        }
    }

    //根据等级创建所有麻将组
    private void CreatMahjongGroup()
    {
        //根据三种麻将分组
        int levelGroupNum = jieCount * jieCount * 6 / currentLevelConfigData[1];
        // Integer division: 54 tiles in groups of 3 give 18 groups, which SetMahjongGroup fills.
        for (int i = 0; i < levelGroupNum; i++)
        {
            // Each group is an empty copy of the cube prefab at the cube's origin with no
            // rotation. Tiles moved into it therefore keep their face positions and rotations as
            // unchanged local values.
            Transform groupTra = Instantiate(rubikTraPrefeb, rubikTra);
            groupTra.localPosition = Vector3.zero;
            groupTra.localRotation = Quaternion.identity;

            mahjongGroupTraList.Add(groupTra);
            groupTra.gameObject.name = "Group" + i;
        }
        //重新打乱所有麻将
        SetMahjongGroup();
    }

    //根据每组数量挨着放麻将，给每组麻将设置材质球
    private void SetMahjongGroup()
    {
        // Shuffling first means each run of group-size consecutive tiles is a random set drawn
        // from any of the faces.
        Reshuffle(mahjongList);
        int tempIndex = 0;
        for (int i = 0; i < mahjongGroupTraList.Count; i++)
        {
            List<MahjongInformation> mahjongGroup = new List<MahjongInformation>();
            for (int j = 0; j < currentLevelConfigData[1]; j++)
            {
                // SetParent keeps the world placement, so tiles stay where they were on the cube
                // while moving under their group.
                mahjongList[tempIndex].transform.SetParent(mahjongGroupTraList[i]);
                mahjongGroup.Add(mahjongList[tempIndex]);
                tempIndex++;
            }
            mahjongGroupList.Add(mahjongGroup);
        }
        SetMahjongMaterial();
    }

    //设置魔方材质
    //如果材质类型小于对应的关卡需要的数量则随机材质
    //重新随机当前材质球集合，即每组随机一种材质，避免紧挨着的组材质相同
    private void SetMahjongMaterial()
    {
        List<int> randomIndex = new List<int>();
        int tempIndex;
        // Candidates are every second material index: 0, 2, 4 and so on. The chosen index is
        // stored as thisMeshRenderIndex, which taps compare and which indexes mahjongSpriteList,
        // so those lists must line up.
        for (int i = 0; i < mahjongMaterialList.Count; i = i + 2)
        {
            randomIndex.Add(i);
        }
        tempIndex = Random.Range(0, randomIndex.Count);
        for (int i = 0; i < mahjongGroupList.Count; i++)
        {

            for (int j = 0; j < mahjongGroupList[i].Count; j++)
            {
                // Properties are copied into each renderer's own material instance.
                mahjongGroupList[i][j].thisMeshRender.material.CopyPropertiesFromMaterial(mahjongMaterialList[randomIndex[tempIndex]]);//设置相同材质
                mahjongGroupList[i][j].thisMeshRenderIndex = randomIndex[tempIndex];
            }
            // Used indices leave the pool, so no two groups share a material until every candidate
            // has been used. The next pick is drawn before any refill, so once the pool empties it
            // is Random.Range(0, 0), which is 0. The refilled pool's first candidate then goes to
            // the next group.
            randomIndex.RemoveAt(tempIndex);
            tempIndex = Random.Range(0, randomIndex.Count);
            // Groups given the same index after a refill count as one material when tapping.
            if (randomIndex.Count == 0)
            {
                for (int k = 0; k < mahjongMaterialList.Count; k = k + 2)
                {
                    randomIndex.Add(k);
                }
            }
        }
    }

    //使用了Fisher and Yates shuffle算法
    private void Reshuffle<T>(List<T> listtemp)
    {
        int randomIndex;
        T temp;
        for (int i = 0; i < listtemp.Count; i++)
        {
            // Walks from the end, picking a random index among the first Count - i items (the
            // upper bound is exclusive) and swapping it into slot Count - 1 - i, which then stays
            // fixed. For 3 items, slot 2 is drawn from 0..2, slot 1 from 0..1, and slot 0 swaps
            // with itself.
            randomIndex = Random.Range(0, listtemp.Count - i);
            temp = listtemp[randomIndex];
            listtemp[randomIndex] = listtemp[listtemp.Count - 1 - i];
            listtemp[listtemp.Count - 1 - i] = temp;
        }

    }

    #region 鼠标操作

    public void OnPointerDown(PointerEventData eventData)
    {
        // The press time lets OnPointerUp tell taps apart from drags.
        pointDownTime = Time.time;
    }

    //将连在一起的相同类型的麻将放置到“存放原麻将的List”中，实现准备匹配
    public void OnPointerUp(PointerEventData eventData)
    {
        // Presses lasting 0.15 s or longer count as drags or holds and select nothing.
        if (Time.time - pointDownTime >= 0.15f)
            return;   
        GameManager.gameManagerInstace.settingPanel.ShrinkSettingGroup();

        RaycastHit hit;
        // Tiles are picked by a physics ray from the main camera through the mouse position.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Debug.Log("CommonDefine.guideShowCount = " + CommonDefine.GetGuideCount());
            // While the guide runs, step 0 accepts only the first guide tile and step 1 only the
            // second.
            if (isGuideShowOn && CommonDefine.GetGuideCount() == 0 && hit.transform != guideClickFirstTra)
                return;
            if (isGuideShowOn && CommonDefine.GetGuideCount() == 1 && hit.transform != guideClickSecendTra)
                return;

            GameManager.gameManagerInstace.audioManager.PlayMahjongTouchAudio();

            MahjongInformation hitMahjong = hit.transform.GetComponent<MahjongInformation>();

            // With a selection in progress, a repeat tap is ignored and a tile with the same
            // material index extends the selection. Any other tile stops the selection's scale
            // tweens, clears it and starts a new selection with itself.
            if (currentControlMahjongList.Count > 0)
            {
                if (currentControlMahjongList.Contains(hitMahjong))
                    return;
                if (currentControlMahjongList[0].thisMeshRenderIndex == hitMahjong.thisMeshRenderIndex)
                {
                    currentControlMahjongList.Add(hitMahjong);
                    hitMahjong.ShowMahjongScaleTween();
                }
                else
                {
                    foreach (MahjongInformation temp in currentControlMahjongList)
                    {
                        temp.StopMahjongScaleTween();
                    }
                    currentControlMahjongList.Clear();
                    currentControlMahjongList.Add(hitMahjong);
                    hitMahjong.ShowMahjongScaleTween();
                }
                               
                // The second guide tile shares the first tile's group, so it arrives here as a
                // matching addition.
                if(isGuideShowOn && CommonDefine.GetGuideCount()==1 && hit.transform == guideClickSecendTra)
                {
                    FinishSecendGuideAni();
                }
            }
            else
            {
                // First tile of a new selection. The selection display is shown only here and is
                // hidden again when a group is cleared.
                hitMahjong.ShowMahjongScaleTween();
                currentControlMahjongList.Add(hitMahjong);
                ShowCurrentCompletionRateMahjong();

                if (isGuideShowOn && CommonDefine.GetGuideCount() == 0 && hit.transform == guideClickFirstTra)
                {
                    FinishFirstGuideAni();
                }
            }
            // The counter reads selected over group size, such as 2/3, and the clear check then
            // runs after every accepted tap.
            RefreshCurrentCompletionRate();
            DestroyFinishedMahjong();
        }
    }

    //设置魔方材质完成度
    private void ShowCurrentCompletionRateMahjong()
    {
        currentMahjongImg.gameObject.SetActive(true);
        currentCompletionRateMahjongText.gameObject.SetActive(true);
    }
    private void HideCurrentCompletionRateMahjong()
    {
        currentMahjongImg.gameObject.SetActive(false);
        currentCompletionRateMahjongText.gameObject.SetActive(false);
    }
    private void RefreshCurrentCompletionRate()
    {
        // The sprite is looked up by the material index of the first selected tile.
        currentMahjongImg.sprite = mahjongSpriteList[currentControlMahjongList[0].thisMeshRenderIndex];
        currentCompletionRateMahjongText.text = currentControlMahjongList.Count.ToString() + "/" + currentLevelConfigData[1].ToString();
    }
    //摧毁已完成的麻将
    private void DestroyFinishedMahjong()
    {
        // Only a selection of exactly the group size clears. Its tiles are deactivated rather than
        // destroyed and dropped from mahjongList, which drives the win check.
        if (currentControlMahjongList.Count == currentLevelConfigData[1])
        {
            GameManager.gameManagerInstace.audioManager.PlayDestroyMahjongAudio();
            foreach (MahjongInformation temp in currentControlMahjongList)
            {
                temp.gameObject.SetActive(false);
                mahjongList.Remove(temp);
            }
            GameManager.gameManagerInstace.ShowPromptMessage("+" + currentControlMahjongList.Count.ToString(), false);

            // One point per cleared tile, so clearing all 54 tiles scores 54 before the time
            // multiplier.
            currentScore += currentControlMahjongList.Count;
            currentScoreText.text = "得分: " + currentScore.ToString();
            currentScoreText.transform.DOShakeScale(0.5f, 0.8f, 0, 90, true);

            currentControlMahjongList.Clear();

            HideCurrentCompletionRateMahjong();
        }
        // Runs after every tap, whether or not a group was cleared.
        CheckGameOver();
    }

    //检测游戏是否结束
    private void CheckGameOver()
    {
        // Win: no tiles left within the limit. The countdown is stopped through GameManager and
        // the record is saved with the time rounded up, so 41.2 s saves 42.
        if (mahjongList.Count <= 0 && passTime <= currentLevelConfigData[6])
        {
            CommonDefine.isLevelPass = true;

            FinallyScoreCalculation();
            GameManager.gameManagerInstace.StopGameTimeCutDownAni();
            CommonDefine.SaveLevelRecord(CommonDefine.currentLevel, Mathf.CeilToInt(passTime));
           
            GameManager.gameManagerInstace.DoGameOver();
        }
        // Loss: past the limit, reached from the countdown's end or from a later tap.
        if (passTime > currentLevelConfigData[6])//失败判定
        {
            CommonDefine.isLevelPass = false;

            FinallyScoreCalculation();
            GameManager.gameManagerInstace.DoGameOver();
        }
    }

    /// <summary>
    /// 计算最终得分
    /// </summary>
    private void FinallyScoreCalculation()
    {
        // Multiplier by time tier, with thresholds rising from index 3 to 6. With 30, 45, 60 and
        // 90 and a passTime of 50 it is 0.6, so a score of 54 becomes ceil(32.4) = 33; past the
        // limit it is 0.
        if (passTime <= currentLevelConfigData[3])
        {
            percentCount = 1;
        }
        else if(passTime <= currentLevelConfigData[4] && passTime> currentLevelConfigData[3])
        {
            percentCount = 0.8f;
        }
        else if (passTime <= currentLevelConfigData[5] && passTime > currentLevelConfigData[4])
        {
            percentCount = 0.6f;
        }
        else if (passTime <= currentLevelConfigData[6])
        {
            percentCount = 0.4f;
        }
        else if (passTime > currentLevelConfigData[6])//失败判定
        {
            percentCount = 0;
        }
        finallyScoreGet = Mathf.CeilToInt(currentScore * percentCount);
    }

    /// <summary>
    /// 摧毁之前魔方中的物体，重置旋转和得分
    /// </summary>
    private void DestroyPreviousData()
    {
        // Nothing to clear before the first cube exists.
        if (rubikTraHolder.childCount == 0)
            return;

        mahjongList.Clear();
        mahjongGroupList.Clear();
        mahjongGroupTraList.Clear();
        currentControlMahjongList.Clear();

        // The cube instance is the holder's first child, and its tiles and group objects are
        // removed with it. The holder's rotation is reset so the new cube starts at the default
        // angle.
        Destroy(rubikTraHolder.GetChild(0).gameObject);
        rubikTraHolder.localRotation = Quaternion.Euler(0, 0, 0);

        currentScore = 0;
        finallyScoreGet = 0;
    }
    #endregion

    /// <summary>
    /// 点击重新开始触发的事件
    /// </summary>
    public void OnRestartButtonClick()
    {
        // Restart is ignored during the guide; otherwise GameManager starts a fresh game.
        if (isGuideShowOn)
            return;
        GameManager.gameManagerInstace.DoGameStart();
    }


    #region 开始拖拽后操作
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isGuideShowOn)
            return;
        // Drag steps are measured from the last pointer position, seeded here at drag start.
        lastTouchPosition = Input.mousePosition;
    }

    public void OnDrag(PointerEventData eventData)
    {

        if (isGuideShowOn)
            return;

        // Only the larger axis of each step rotates the holder: horizontal motion turns it about
        // y, vertical about x, and equal motion not at all. Pre-multiplying applies the turn in
        // the parent's axes, so the cube spins the same way on screen whatever its orientation.
        // With fixedDeltaTime at 0.02, the turn is 0.2 degrees per pixel.
        Vector3 mouseMovePosition = Input.mousePosition - lastTouchPosition;
        if (Mathf.Abs(mouseMovePosition.x) > Mathf.Abs(mouseMovePosition.y))
            rubikTraHolder.localRotation = Quaternion.Euler(0, -mouseMovePosition.x * Time.fixedDeltaTime* rotateSpeed, 0) * rubikTraHolder.localRotation;
        else
            if (Mathf.Abs(mouseMovePosition.x) < Mathf.Abs(mouseMovePosition.y))
            rubikTraHolder.localRotation = Quaternion.Euler(mouseMovePosition.y * Time.fixedDeltaTime * rotateSpeed, 0, 0) * rubikTraHolder.localRotation;
        lastTouchPosition = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isGuideShowOn)
            return;
        // A manual drag makes the preset cycle restart from its first angle.
        adjustIndex = 1;
    }
    #endregion
    
   
    #region 缩放相机距离
    /// <summary>
    /// Each frame eases camera z toward the near limit by deltaTime * 1.5 of the remaining gap. The
    /// holder lift eases toward |z| times the offset tangent, so the cube keeps its relative
    /// height. It runs until the camera reaches the near limit or StopEnlargeAni stops it.
    /// </summary>
    private IEnumerator EnlargeAni()
    {
        Vector3 cameraPosTemp = sceneCameraTra.localPosition;
        Vector3 rubikPosTemp = rubikTraHolder.localPosition;
        do
        {
            yield return new WaitForEndOfFrame();
            cameraPosTemp.z = Mathf.Lerp(cameraPosTemp.z, cameraPosZMin, Time.deltaTime * cameraMoveSpeed);
            rubikPosTemp.y = Mathf.Lerp(rubikPosTemp.y, Mathf.Abs(cameraPosTemp.z) * Mathf.Tan(rubikOffsetAngle), Time.deltaTime * cameraMoveSpeed);
            sceneCameraTra.localPosition = cameraPosTemp;
            rubikTraHolder.localPosition = rubikPosTemp;
        } while (sceneCameraTra.localPosition.z < cameraPosZMin);
    }
    /// <summary>
    /// Any zoom-in already running is replaced, and StopEnlargeAni ends it early.
    /// </summary>
    public void ShowEnlargeAni()
    {
        if (isGuideShowOn)
            return;
       
        GameManager.gameManagerInstace.audioManager.PlayEnlargeNarrowAudio();
        if (enlargeCor != null)
            StopCoroutine(enlargeCor);
        enlargeCor = StartCoroutine(EnlargeAni());
    }
    public void StopEnlargeAni()
    {
        if (enlargeCor != null)
            StopCoroutine(enlargeCor);
    }
    /// <summary>
    /// Same easing toward the far limit, cameraPosZMax, running while the camera is still nearer
    /// than that limit.
    /// </summary>
    private IEnumerator NarrowAni()
    {
        Vector3 cameraPosTemp = sceneCameraTra.localPosition;
        Vector3 rubikPosTemp = rubikTraHolder.localPosition;
        do
        {
            yield return new WaitForEndOfFrame();
            cameraPosTemp.z = Mathf.Lerp(cameraPosTemp.z, cameraPosZMax, Time.deltaTime * cameraMoveSpeed);
            rubikPosTemp.y = Mathf.Lerp(rubikPosTemp.y, Mathf.Abs(cameraPosTemp.z) * Mathf.Tan(rubikOffsetAngle), Time.deltaTime * cameraMoveSpeed);
            sceneCameraTra.localPosition = cameraPosTemp;
            rubikTraHolder.localPosition = rubikPosTemp;
        } while (sceneCameraTra.localPosition.z > cameraPosZMax);
    }
    public void ShowNarrowAni()
    {
        if (isGuideShowOn)
            return;
        GameManager.gameManagerInstace.audioManager.PlayEnlargeNarrowAudio();
        if (narrowCor != null)
            StopCoroutine(narrowCor);
        narrowCor = StartCoroutine(NarrowAni());
    }
    public void StopNarrowAni()
    {
        if (narrowCor != null)
            StopCoroutine(narrowCor);
    }
    #endregion


   
    /// <summary>
    /// 播放调节相机角度动画
    /// </summary>
    public void OnAdjustRubikButtonClick()
    {
        if (isGuideShowOn)
            return;

        // Cycles through six preset holder angles and wraps from 6 back to 1. The presets are four
        // 90-degree steps about y, then a -90 tilt on x, then (-90, 90, 90); ShowSecendGuideAni
        // reuses them.
        if (adjustIndex > 6)
            adjustIndex = 1;
        switch (adjustIndex)
        {
            case 1:
                rubikTraHolder.DOLocalRotate(new Vector3(0, 90, 0), 0.5f);
                break;
            case 2:
                rubikTraHolder.DOLocalRotate(new Vector3(0, 180, 0), 0.5f);
                break;
            case 3:
                rubikTraHolder.DOLocalRotate(new Vector3(0, 270, 0), 0.5f);
                break;
            case 4:
                rubikTraHolder.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
                break;
            case 5:
                rubikTraHolder.DOLocalRotate(new Vector3(-90, 0, 0), 0.5f);
                break;
            case 6:
                rubikTraHolder.DOLocalRotate(new Vector3(-90, 90, 90), 0.5f);
                break;
           
        }
        adjustIndex++;
    }

    #region 新手引导
    ///第一步
    public void ShowFirstGuideAni(Transform tf)
    {
        // Projects the tile to screen pixels and subtracts half the screen size, giving the guide
        // hand a position relative to the screen centre. It is called during tile creation, after
        // CreatRubik has placed the camera.
        guideClickFirstTra = tf;
        Vector3 guidePosition = Camera.main.WorldToScreenPoint(guideClickFirstTra.position);

        float posX = guidePosition.x - Screen.width / 2;
        float posY = guidePosition.y - Screen.height / 2;
        Debug.Log("pos ="+ guidePosition);

        GameManager.gameManagerInstace.guidePanel.guideHandImg.transform.localPosition = new Vector3(posX, posY, 0);
    }

    private void FinishFirstGuideAni()
    {
        // Step 0 is recorded as done, then the second target is any other tile in the first tile's
        // group, so both share a material. A group of one would leave the second target unset.
        CommonDefine.SaveGuideCount(1);

        for(int i=0;i< guideClickFirstTra.parent.childCount;i++)
        {
            if(guideClickFirstTra.parent.GetChild(i)!= guideClickFirstTra)
            {
                guideClickSecendTra = guideClickFirstTra.parent.GetChild(i);
                break;
            }
        }
        // Clearing the first target lets the next guided cube pick a new first tile.
        guideClickFirstTra = null;
        StartCoroutine(ShowSecendGuideAni());
    }

    //第二步
    private IEnumerator ShowSecendGuideAni()
    {
        Debug.Log("guideClickSecendTra.localRotation.eulerAngles = " + guideClickSecendTra.localRotation.eulerAngles);
        // Waits 0.5 s, then turns the holder to the preset that swings the second tile's face
        // toward the camera. It waits another 0.5 s for that 0.5 s tween to finish before reading
        // the tile's screen position.
        yield return new WaitForSeconds(0.5f);

        // The tile's local rotation identifies its face, because the groups and the cube have no
        // rotation. At an x angle of -90 the y and z angles add, so the forward tiles' (-90, -90,
        // 0) equals (-90, 0, -90) in this branch, and the back tiles' (-90, 90, 0) matches the
        // third branch.
        if (guideClickSecendTra.localRotation == Quaternion.Euler(-90f, 0, -90f))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        }
        else if (guideClickSecendTra.localRotation == Quaternion.Euler(-90f, 0, 180f))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(0, 90, 0), 0.5f);
        }
        else if (guideClickSecendTra.localRotation == Quaternion.Euler(-90f, 0, 90f))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(0, 180, 0), 0.5f);
        }
        else if (guideClickSecendTra.localRotation == Quaternion.Euler(-90, 0, 0))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(0, 270, 0), 0.5f);
        }
        else if (guideClickSecendTra.localRotation == Quaternion.Euler(0f, 0, -90f))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(-90, 0, 0), 0.5f);
        }
        else if (guideClickSecendTra.localRotation == Quaternion.Euler(0, 0, 90))
        {
            rubikTraHolder.DOLocalRotate(new Vector3(-90, 90, 90), 0.5f);
        }

        yield return new WaitForSeconds(0.5f);
        // The hand is placed with the same screen-centred conversion as ShowFirstGuideAni.
        Vector3 guidePosition = Camera.main.WorldToScreenPoint(guideClickSecendTra.position);

        float posX = guidePosition.x - Screen.width / 2;
        float posY = guidePosition.y - Screen.height / 2;
        GameManager.gameManagerInstace.guidePanel.guideHandImg.transform.localPosition = new Vector3(posX, posY, 0);
    }

    private void FinishSecendGuideAni()
    {
        // Recording step 2 and clearing isGuideShowOn re-enables restart, drag, zoom and preset
        // input.
        CommonDefine.SaveGuideCount(2);
        GameManager.gameManagerInstace.guidePanel.gameObject.SetActive(false);
        isGuideShowOn = false;
        guideClickSecendTra = null;
    }
    #endregion
}
