/*
 * Drives the playfield: it loads a tiled scene from the StartSceen config, with three loose balls
 * when no battle runs, hides that scene into the level builder's pools and restores it. It also
 * handles round ends, retries and returning home. Power-up props come in three kinds, each with a
 * queue of idle pooled objects and a list of those in play. A weighted roll picks the kind, and
 * CurrentSequence counts props and pending effects against MaxSequence. OnTriggerProp queues prop
 * effects, and Update runs them one per frame while a battle is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GracesGames._2DTileMapLevelEditor.Scripts.LevelBuilder;
using UnityEngine;

public class MapRoot : MonoBehaviour
{
    /// <summary>
    /// 地图建造者
    /// </summary>
    public LevelBuilder levelBuilder;

    /// <summary>
    ///地图父级
    /// </summary>
    [SerializeField]
    Transform _tileLevelTran;
    /// <summary>
    /// 发射枪
    /// </summary>
    [HideInInspector]
    public BBGun shootGun;
    /// <summary>
    /// 获取地图可碰撞物体
    /// </summary>
    List<ChunkCollider> _baseColliders;

    public List<ChunkCollider> BaseColliders
    {
        get { return _baseColliders; }
        set { _baseColliders = value; }
    }

    /// <summary>
    /// 添加
    /// </summary>
    GameObject AddHeardObj;

    /// <summary>
    /// 散射
    /// </summary>
    GameObject ScatteringObj;

    /// <summary>
    /// 二分
    /// </summary>
    GameObject SplitingObj;

    /// <summary>
    /// 道具队列
    /// </summary>
    Queue<AdditionCollider> propAddtionQueue = new Queue<AdditionCollider>();
    /// <summary>
    /// Idle props wait in these queues until GetPropInQueue takes one; Start prewarms ten of each
    /// kind.
    /// </summary>
    Queue<AdditionCollider> propScatteringQueue = new Queue<AdditionCollider>();
    Queue<AdditionCollider> propSplitingQueue = new Queue<AdditionCollider>();

    /// <summary>
    /// Props currently in play, by kind; CleanAddtionInQueue moves them back into the matching
    /// queue.
    /// </summary>
    List<AdditionCollider> propAddtionList = new List<AdditionCollider>();
    List<AdditionCollider> propScatteringList = new List<AdditionCollider>();
    List<AdditionCollider> propSplitingList = new List<AdditionCollider>();

    //添加/散射/二分/不出
    List<float> PropWeihgts;

    public Transform PropPool;
    GameObject mainBottmWall;
    public GameObject gameMargin;

    int MaxSquares;
    /// <summary>
    /// Cap for CurrentSequence: OnCreateProp does nothing once 8 props or pending effects are
    /// counted.
    /// </summary>
    int MaxSequence = 8;
    /// <summary>
    /// Prop effects waiting to run; Update runs one per frame during battle.
    /// </summary>
    Queue<CommonWorkFlow.Callback> propC_DeleateQueue = new Queue<CommonWorkFlow.Callback>();
    /// <summary>
    /// Raised by each spawned prop and lowered when a queued effect runs or a heart is picked up;
    /// reset to 0 by initPropCreate and CleanAddtionInQueue.
    /// </summary>
    public int CurrentSequence;
    /// <summary>
    /// False while the backdrop scene is loading or being hidden; set true by the level-load
    /// callback.
    /// </summary>
    public bool isLoadingFinish;

    /// <summary>
    /// While true, OnCreateProp spawns nothing; GetPropInQueue sets it for 2 seconds after each
    /// spawn.
    /// </summary>
    [SerializeField]
    bool PrpoCanCreate;

    void Awake()
    {
        // The prefabs must exist under Resources/Prefab/Square, and this object needs the children
        // ShootGun and WallCollider/WallButtom, or these lookups fail.
        AddHeardObj = Resources.Load<GameObject>("Prefab/Square/AddHeardObj");
        ScatteringObj = Resources.Load<GameObject>("Prefab/Square/ScatteringObj");
        SplitingObj = Resources.Load<GameObject>("Prefab/Square/SplitingObj");
        PropWeihgts = new List<float>();
        shootGun = transform.Find("ShootGun").GetComponent<BBGun>();
        mainBottmWall = transform.Find("WallCollider/WallButtom").gameObject;
        gameMargin.SetActive(false);
    }

    IEnumerator Start()
    {
        StartCoroutine(BackGroundPlayBall());
        // BackGroundPlayBall runs only up to its first wait before StartCoroutine returns, so
        // _tileLevelTran is set here before that coroutine resumes and moves it.
        _tileLevelTran = levelBuilder.TileLevelParent.transform;
        StartCoroutine(shootGun.BBGunStart());
        yield return new WaitForSeconds(0.1f);

        //初始化道具
        for (int i = 0; i < 10; i++)
        {
            // Prewarms ten props of each kind at (-4, -4, -4), with short waits between the kinds.
            GameObject go = GameObject.Instantiate(AddHeardObj, PropPool);
            go.transform.position = Vector3.one * -4f;
            propAddtionQueue.Enqueue(go.GetComponent<AdditionCollider>());
        }

        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < 10; i++)
        {
            GameObject go = GameObject.Instantiate(ScatteringObj, PropPool);
            go.transform.position = Vector3.one * -4f;
            propScatteringQueue.Enqueue(go.GetComponent<AdditionCollider>());
        }

        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 10; i++)
        {
            GameObject go = GameObject.Instantiate(SplitingObj, PropPool);
            go.transform.position = Vector3.one * -4f;
            propSplitingQueue.Enqueue(go.GetComponent<AdditionCollider>());
        }
    }

    /// <summary>
    /// 进入下一关
    /// </summary>
    public void Move2NextRound()
    {
        // Returns while balls are still in play, so only a call made after the last ball is gone
        // ends the round.
        if (shootGun._WorldBallsPool.Count > 0)
        {
            return;
        }
        shootGun.ReSetGun();
        // With lives left, the gun is re-armed and a new ball list is set up 0.1 s later;
        // otherwise the settlement, music and fail panels open and the battle flag is cleared.
        if (mGameData.currentLives > 0)
        {
            //玩家未失败，进入下一关
            PanelManager.instance.uIBattle.HitLifes(mGameData.currentLives);
            shootGun.isShooting = true;
            GameController._instance.mLogicScheduler.Schedule(() =>
            {
                shootGun.InitBallList();
            }, 0.1f);
        }
        else
        {
            //游戏失败，进入结算界面
            mGameData.gameResult = "Fail";
            SoundManager.Instance.PlayChangePanelAudio();
            shootGun.MovingColliderTrans.gameObject.SetActive(false);

            GameController._instance.OpenUISettelment();
            PanelManager.instance.uISettelment.OnHCTweenForFail(1);
            GameController._instance.OpenUIMusic();
            PanelManager.instance.uIMusic.OnHCTweenForMusic(1);
            mGameData.OnBattle = false;
            shootGun.isShooting = true;
            shootGun.isUpPress = true;
            PanelManager.instance.uISettelment.ShowFailPanel();
        }
        // Both outcomes send every prop in play back to its pool.
        CleanAddtionInQueue();
    }

    //回到主界面
    public void GoHomeInit()
    {
        // isLoadingFinish stays false until the hide has finished; ShowAndHide(0) runs the
        // callback before it returns.
        isLoadingFinish = false;
        gameMargin.SetActive(false);
        shootGun.ReSetGun();
        SoundManager.Instance.PlayChangePanelAudio();
        ShowAndHide(0, () =>
        {
            isLoadingFinish = true;

            //完成交互，隐藏当前地图，回到界面
            mGameData.mGameModel = GameModel.UILevel;
            CleanAddtionInQueue();

            // Reloads the level table so that lock states follow the current MaxLevel.
            DataManager.LoadLevelStarInfo();
            CurrentSequence = 0;

            shootGun.MovingColliderTrans.gameObject.SetActive(false);
            // Rebuilds the backdrop scene, which clears isLoadingFinish again until its load
            // completes.
            ShowAndHide(1);
        });
    }

    /// <summary>
    /// 获取道具时放入队列
    /// </summary>
    /// <param name="propType"></param>
    /// <param name="collider"></param>
    public void PropEnQueue(PropType propType, AdditionCollider collider)
    {
        // Kinds other than these three are ignored.
        if (propType == PropType.AddHeard)
        {
            propAddtionQueue.Enqueue(collider);
        }
        else if(propType == PropType.scattering)
        {
            propScatteringQueue.Enqueue(collider);
        }
        else if (propType == PropType.Spliting)
        {
            propSplitingQueue.Enqueue(collider);
        }
    }

    /// <summary>
    /// 获取json数据
    /// </summary>
    /// <param name="jobj"></param>
    public void initPropCreate(SimpleJson.JsonObject jobj)
    {
        // The weight order must match the cases in OnCreateProp: AddHeard, scattering, Spliting,
        // Null. Each value is read as a string and parsed with int.Parse, which throws unless it
        // is a whole number.
        PropWeihgts.Clear();
        PropWeihgts.Add(int.Parse(jobj.GetString("AddHeard")));
        PropWeihgts.Add(int.Parse(jobj.GetString("scattering")));
        PropWeihgts.Add(int.Parse(jobj.GetString("Spliting")));
        PropWeihgts.Add(int.Parse(jobj.GetString("Null")));
        CurrentSequence = 0;
    }


    /// <summary>
    /// 创建道具预制体
    /// </summary>
    public void OnCreateProp(Vector3 _position)
    {
        if (PrpoCanCreate)
        { return; }
        if (CurrentSequence >= MaxSequence)
        {
            return;
        }
        // Weighted roll: with weights 3, 1, 1, 5 the total is 10. A roll of 3.5 passes the running
        // sum 3, stops at 4 and spawns a scattering prop; a roll above 5 lands on Null, spawns
        // nothing and leaves CurrentSequence unchanged.
        float total = 0f;//权重之和
        for (int i = 0; i < PropWeihgts.Count; i++)
        {
            total += PropWeihgts[i];
        }
        // With all weights at 0 the roll is 0, so the first case, AddHeard, is chosen; with no
        // weights loaded nothing spawns.
        float propTotal = UnityEngine.Random.Range(0f, total);
        float PropWeight = 0f;
        for (int i = 0; i < PropWeihgts.Count; i++)
        {
            PropWeight += PropWeihgts[i];
            if (propTotal <= PropWeight)
            {
                switch (i)
                {
                    case 0:
                        GetPropInQueue(propAddtionQueue, 0, AddHeardObj, _position);
                        break;
                    case 1:
                        GetPropInQueue(propScatteringQueue, 1, ScatteringObj, _position);
                        break;
                    case 2:
                        GetPropInQueue(propSplitingQueue, 2, SplitingObj, _position);
                        break;
                    case 3:break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    /// <param name="_queue"></param>
    /// <param name="listID"></param>
    /// <param name="_Cobj"></param>
    /// <param name="_Cposition"></param>
    void GetPropInQueue(Queue<AdditionCollider> _queue,int listID,GameObject _Cobj,Vector3 _Cposition)
    {
        CurrentSequence++;
        AdditionCollider go;
        // Reuses an idle prop, or instantiates a new one under PropPool when the queue is empty;
        // both are then set up the same way.
        if (_queue.Count > 0)
        {
            go = _queue.Dequeue();
        }
        else
        {
            GameObject tempGo = GameObject.Instantiate(_Cobj, PropPool);
            go = tempGo.GetComponent<AdditionCollider>();
        }
        go.transform.SetParent(PropPool, false);
        go.transform.localScale = Vector3.one * 0.2f;
        go.transform.position = _Cposition;
        go.isDestory = false;
        go.InitProp(1);
        // Any listID other than 0 or 1 goes to the splitting list.
        if (listID == 0)
        {
            propAddtionList.Add(go);
        }
        else if(listID == 1)
        {
            propScatteringList.Add(go);
        }
        else
        {
            propSplitingList.Add(go);
        }
        // Blocks the next spawn for 2 seconds on the logic scheduler.
        PrpoCanCreate = true;
        GameController._instance.mLogicScheduler.Schedule(() => { PrpoCanCreate = false; }, 2f);
    }

    /// <summary>
    /// 重置道具实体/重新排队
    /// </summary>
    public void CleanAddtionInQueue()
    {
        // Each prop in play goes back to its idle queue and is stopped at PropPool's position
        // offset by (-2, -2, -2).
        for (int i = 0; i < propAddtionList.Count; i++)
        {
            propAddtionQueue.Enqueue(propAddtionList[i]);
            propAddtionList[i].StopMoveing(PropPool.position + Vector3.one * -2f);
        }
        propAddtionList.Clear();
        for (int i = 0; i < propScatteringList.Count; i++)
        {
            propScatteringQueue.Enqueue(propScatteringList[i]);
            propScatteringList[i].StopMoveing(PropPool.position + Vector3.one * -2f);
        }
        propScatteringList.Clear();
        for (int i = 0; i < propSplitingList.Count; i++)
        {
            propSplitingQueue.Enqueue(propSplitingList[i]);
            propSplitingList[i].StopMoveing(PropPool.position + Vector3.one * -2f);
        }
        propSplitingList.Clear();
        // Pending effects are dropped without running; with every prop back in its pool no slot
        // stays taken.
        propC_DeleateQueue.Clear();
        CurrentSequence = 0;
    }

    void Update()
    {
        if (!mGameData.OnBattle)
        { return; }
        // Runs at most one queued effect per frame, so a burst of triggers is spread over
        // consecutive frames.
        if (propC_DeleateQueue.Count > 0)
        {
            CommonWorkFlow.Callback callback = propC_DeleateQueue.Dequeue();
            callback();
            CurrentSequence--;
        }
    }

    /// <summary>
    /// 道具触碰时
    /// </summary>
    /// <param name="type"></param>
    public void OnTriggerProp(int type)
    {
        if (!mGameData.OnBattle)
        { return; }
        // Type 0 queues a split and any other value a scatter; the effect runs later from Update,
        // not here.
        if (type == 0)
        {
            propC_DeleateQueue.Enqueue(() => { OnSpliting(); });
        }
        else
        {
            propC_DeleateQueue.Enqueue(() => { OnScattering(); });
        }
    }


    /// <summary>
    /// 二分技能
    /// </summary>
    public void OnSpliting()
    {
        if (!mGameData.OnBattle)
        { return; }
        int makeCunt = shootGun._WorldBallsPool.Count;

        // At 210 balls or more nothing spawns; instead the scattering weight rises by 200 and the
        // Null weight by 1000, so later rolls mostly give nothing. Needs all four weights loaded.
        if (makeCunt >= 210)
        {
            PropWeihgts[1] += 200f;
            PropWeihgts[3] += 1000f;
            return;
        }
        // Each existing ball gets two new balls at its position, one per end of frame, so 10 balls
        // become 30.
        for (int i = 0; i < makeCunt; i++)
        {
            StartCoroutine(IECreateBall(i));
        }
    }

    IEnumerator IECreateBall(int index)
    {
        yield return new WaitForEndOfFrame();
        // The ball at this index is read again after each frame wait, so each spawn uses its
        // position at that moment.
        shootGun.CreateABall2Pos(shootGun._WorldBallsPool[index].transform.position);
        yield return new WaitForEndOfFrame();
        shootGun.CreateABall2Pos(shootGun._WorldBallsPool[index].transform.position);
    }

    /// <summary>
    /// 生成散射技能
    /// </summary>
    public void OnScattering()
    {
        if (!mGameData.OnBattle)
        { return; }
        // Three balls start 0.2 above MovingColliderTrans, fanned left, straight up and right.
        shootGun.CreateABall2PosByDir(shootGun.MovingColliderTrans.position + Vector3.up * 0.2f, new Vector2(-0.8f, 1f));
        shootGun.CreateABall2PosByDir(shootGun.MovingColliderTrans.position + Vector3.up * 0.2f, new Vector2(0f, 1f));
        shootGun.CreateABall2PosByDir(shootGun.MovingColliderTrans.position + Vector3.up * 0.2f, new Vector2(0.8f, 1f));
    }
    /// <summary>
    /// 增加生命
    /// </summary>
    public void OnAddHeard()
    {
        // Frees the slot this prop took; lives are capped at 99, and at the cap the lives display
        // is not refreshed.
        CurrentSequence--;
        if (mGameData.currentLives >= 99)
        {
            return;
        }
        else if (mGameData.currentLives < 99)
        {
            mGameData.currentLives += 1;
        }
        PanelManager.instance.uIBattle.InitLifes();
    }

    public void AgainInit()
    {
        shootGun.ReSetGun();
        // Once the scene is hidden, resets the square count, loads the level currentLevel + 1 and
        // returns props to their pools; the backdrop is not rebuilt here.
        ShowAndHide(0,()=> 
        {
            mGameData.currentSquareCount = 0;
            GameController._instance.mapRoot.levelBuilder.OnInitLevelData(mGameData.currentLevel + 1);
            CleanAddtionInQueue();
        });
    }

    #region
    IEnumerator BackGroundPlayBall()
    {
        // The config text is decoded with the platform default encoding and split on '%'. It needs
        // at least three parts: part 1 is parsed as JSON and part 2 is handed to the level builder
        // as the level.
        byte[] bytes = Resources.Load<TextAsset>("config/StartSceen").bytes;
        string str = System.Text.Encoding.Default.GetString(bytes);
        string[] parts = str.Split('%');

        SimpleJson.JsonObject jsonObject = SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>(parts[1]);
        yield return new WaitForSeconds(0.05f);
        isLoadingFinish = false;
        // Once the level is built, its chunk colliders become _baseColliders, the three balls are
        // created if no battle runs, and loading is marked finished.
        levelBuilder.LoadLevelUsingStr(parts[2], () =>
        {
            _baseColliders = levelBuilder._AllChunkSqueue;
            CreateBall();
            isLoadingFinish = true;
        });
        // Moves the tile parent to a fixed height at z 0, keeping its x.
        _tileLevelTran.transform.position = new Vector3(_tileLevelTran.transform.position.x, 3.94f, 0);
    }
    /// <summary>
    /// 回收方块  0回主界面 1出场
    /// </summary>
    /// <param name="index"></param>
    public void ShowAndHide(int index,CommonWorkFlow.Callback Call = null)
    {
        switch (index)
        {
            //隐藏场景
            case 0:
                // Needs _baseColliders from a finished load; Normal squares go back to the chunk
                // pool and every other type to the fixture pool.
                for (int i = 0; i < _baseColliders.Count; i++)
                {
                    _baseColliders[i].HideThisCollider();
                    if (_baseColliders[i].SquareType == ColliderSquareType.Normal)
                    {
                        levelBuilder.EnQueueChunkPool(_baseColliders[i]);
                    }
                    else
                    {
                        levelBuilder.EnQueueFixtionPool(_baseColliders[i]);
                    }
                }
                if (ball.Length > 0)
                {
                    for (int i = 0; i < ball.Length; i++)
                    {
                        // Destroyed entries compare equal to null in Unity, so a later hide skips
                        // them.
                        if (ball[i] != null)
                            Destroy(ball[i].gameObject);
                    }
                }
                mainBottmWall.SetActive(false);
                // The callback runs synchronously; indexes other than 0 and 1 do nothing and never
                // call it.
                if (Call != null)
                {
                    Call();
                }
                break;
            //显示场景
            case 1:
                StartCoroutine(BackGroundPlayBall());
                mainBottmWall.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Holds the three backdrop balls; CreateBall fills it only when no battle is running.
    /// </summary>
    private RigdiBall[] ball = new RigdiBall[3];
    void CreateBall()
    {
        if (!mGameData.OnBattle)
        {
            ball[0] = shootGun.NewBall(new Vector2(1, 5.5f));
            ball[1] = shootGun.NewBall(new Vector2(2.5f, 5.5f));
            ball[2] = shootGun.NewBall(new Vector2(4, 5.5f));
        }
    }
    #endregion
}
