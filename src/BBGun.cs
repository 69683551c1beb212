/*
 * Owns the player's balls and the horizontally dragged paddle collider. Balls live in two pools: a
 * queue of idle balls parked at the drop point, and a list of balls in play; AddBall fills the
 * queue, and RecycleBall moves balls flagged destroyed back into it. InitBallList must run before
 * Update or UnPress touch _CurrentCtrlBall: it takes one idle ball as the controlled ball, which
 * rides on the paddle until release launches it upward in level battles. Once shooting starts,
 * LateUpdate recycles balls every frame and asks mapRoot to advance the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class BBGun : MonoBehaviour
{
    public GameObject BallPerfabs;

    /// <summary>
    /// Balls in play; LateUpdate does its work only while this list is non-empty.
    /// </summary>
    public List<RigdiBall> _WorldBallsPool;
    Queue<RigdiBall> _TempBallsPool;					// 玩家丢出去以后，回收的球池

    private RigdiBall _CurrentCtrlBall;				// 当前控制的球

    private Animator plusSpeedAnim;

    private Transform balllistTran;

    [SerializeField]
    private Vector2 DirectionVec2;

    private Vector2 Origin;

    public LineRenderer lineRenderer;
    public LineRenderer lineRenderer2;

    public int ballNum;
    private Ray ray;
    public Transform MovingColliderTrans;

    [SerializeField] public bool isShooting = true;

    [SerializeField]
    private bool isPressed;
    [SerializeField]
    public bool isUpPress;  //用于判断是否是指抬起的那一刻
    private float initBallNum = 60;

    private int BallID;
    /// <summary>
    /// 球的大小
    /// </summary>
    public float BallSize = 0.55f;
    void Awake()
    {
        MovingColliderTrans.gameObject.SetActive(false);
        balllistTran = transform.Find("Balllist");

        plusSpeedAnim = transform.Find("PlusSpeed").GetComponent<Animator>();

        _WorldBallsPool = new List<RigdiBall>();
        _TempBallsPool = new Queue<RigdiBall>();

        Origin = new Vector3(0, -4);

        // Shared drop point where idle balls sit, and toward which RigdiBall eases returning
        // balls.
        mGameData.dropPoint = balllistTran.position;

    }




    /// <summary>
    /// Each of the four batches waits 0.1 seconds and then queues 60 new idle balls, 240 in total.
    /// </summary>
    public IEnumerator BBGunStart()
    {

        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 60; i++)
        {
            AddBall();
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 60; i++)
        {
            AddBall();
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 60; i++)
        {
            AddBall();
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 60; i++)
        {
            AddBall();
        }
    }

    public void InitBallList()
    {
        initBallNum = 1;
        // Needs at least one idle ball, since Queue.Dequeue throws on an empty queue. The ball
        // also joins the in-play list, so ReSetGun and RecycleBall treat it like the others.
        _CurrentCtrlBall = _TempBallsPool.Dequeue();
        _CurrentCtrlBall.transform.localScale = Vector3.one * BallSize;
        _CurrentCtrlBall.isCurrentBall = true;
        _WorldBallsPool.Add(_CurrentCtrlBall);
        // RemoveDoubleBuff also stops the ball and clears its destroyed flag, so the next launch
        // starts from a clean state.
        _CurrentCtrlBall.RemoveDoubleBuff();
        _CurrentCtrlBall.isFirstRefect = false;
        BallID = 0;

        // Entering battle with isShooting false lets Update keep the ball on the paddle and lets
        // Press and UnPress accept input.
        mGameData.OnBattle = true;
        isUpPress = false;
        isShooting = false;


    }
    public void ReSetGun()
    {

        // Every in-play ball is parked, stopped, flagged destroyed and queued as idle. The list is
        // cleared only after the loop, because removing entries inside it would shift the indices.
        for (int i = 0; i < _WorldBallsPool.Count; i++)
        {
            _WorldBallsPool[i].transform.position = balllistTran.position;
            _WorldBallsPool[i].StopMoving();
            _WorldBallsPool[i].SetDestory();
            _TempBallsPool.Enqueue(_WorldBallsPool[i]);
        }
        _WorldBallsPool.Clear();
    }

    public RigdiBall CreateABall2Pos(Vector3 pos)
    {
        RigdiBall rigidBall;
        // Reuses an idle ball if one exists; otherwise it instantiates a new one under the ball
        // list.
        if (_TempBallsPool.Count > 0)
        {
            rigidBall = _TempBallsPool.Dequeue();
        }
        else
        {
            GameObject ball = Instantiate(BallPerfabs, pos, Quaternion.identity);
            ball.transform.parent = balllistTran;
            ball.transform.localScale = Vector3.one * BallSize;
            rigidBall = ball.GetComponent<RigdiBall>();
        }

        rigidBall.transform.localScale = Vector3.one * BallSize;
        rigidBall.transform.position = pos;
        // SetDirectionVec2 scales the normalized vector by MovingForce, so only the direction of
        // these random values matters, not their length.
        rigidBall.SetDirectionVec2(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0));
        rigidBall.Moving();
        // Moving has already set the velocity, so OnSlowSpeed lowers only CurrentForce. That
        // affects bounces during the next second, not the ball's starting speed.
        rigidBall.OnSlowSpeed();
        _WorldBallsPool.Add(rigidBall);
        return rigidBall;
    }

    // 按照给定的起始坐标和方向，创建一个球
    public RigdiBall CreateABall2PosByDir(Vector3 pos, Vector3 Dir)
    {
        RigdiBall rigidBall;
        if (_TempBallsPool.Count > 0)
        {
            rigidBall = _TempBallsPool.Dequeue();
        }
        else
        {
            GameObject ball = Instantiate(BallPerfabs, pos, Quaternion.identity);
            ball.transform.parent = balllistTran;
            ball.transform.localScale = Vector3.one * BallSize;
            rigidBall = ball.GetComponent<RigdiBall>();
        }


        rigidBall.transform.localScale = Vector3.one * BallSize;
        rigidBall.transform.position = pos;
        rigidBall.SetDirectionVec2(Dir);
        rigidBall.Moving();
        rigidBall.OnSlowSpeed();
        _WorldBallsPool.Add(rigidBall);
        return rigidBall;
    }

    // 在给定的坐标创建一个随机方向的新球
    public RigdiBall NewBall(Vector3 pos)
    {
        // Unlike the pooled creators, this always instantiates and draws the ball half
        // transparent. It never adds the ball to _WorldBallsPool, so RecycleBall and ReSetGun
        // never see it.
        RigdiBall rigidBall;
        GameObject ball = Instantiate(BallPerfabs, pos, Quaternion.identity);
        ball.transform.parent = balllistTran;
        ball.transform.localScale = Vector3.one * BallSize;
        rigidBall = ball.GetComponent<RigdiBall>();
        rigidBall.sprite.color = new Color(1, 1, 1, 0.5f);
        rigidBall.transform.position = pos;
        rigidBall.SetDirectionVec2(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0));
        rigidBall.Moving();
        rigidBall.OnSlowSpeed();
        return rigidBall;
    }



    void OnEnable()
    {
        InputManager.OnPress += Press;
        InputManager.OnUnPress += UnPress;
    }
    void OnDisable()
    {
        InputManager.OnPress -= Press;
        InputManager.OnUnPress -= UnPress;
    }


    public void AddBall() // 升级最开始获得增加球的数量
    {
        // Idle balls stay stopped (kinematic, zero velocity) at the drop point until they are
        // dequeued.
        GameObject ball = Instantiate(BallPerfabs, mGameData.dropPoint, Quaternion.identity);
        ball.transform.parent = balllistTran;
        ball.transform.position = mGameData.dropPoint;
        ball.transform.localScale = Vector3.one * BallSize;
        RigdiBall temp = ball.GetComponent<RigdiBall>();
        temp.StopMoving();
        _TempBallsPool.Enqueue(temp);
    }


    void LateUpdate()
    {
        // While shooting in battle, each frame first returns destroyed balls to the idle queue and
        // then calls Move2NextRound.
        if (_WorldBallsPool.Count > 0)
        {
           
            if (mGameData.OnBattle)
            {
                if (isShooting)
                {
                    RecycleBall();
                    GameController._instance.mapRoot.Move2NextRound();                                                     
                }

            }
        }
    }
    Vector2 mousePos;
    private Vector2 startPos;
    private Vector2 endPos;
    void Update()
    {

        if (mGameData.OnBattle)
        {
            // All paddle input is ignored while the shop is open.
            if (!PanelManager.instance.uiMain.isInShop)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    startPos = Input.mousePosition;
                }
                if (Input.GetMouseButton(0))
                {
                    endPos = Input.mousePosition;

                    // For three fixed screen-pixel rectangles, a press that starts inside one and
                    // has not moved returns early. This leaves both the paddle and the controlled
                    // ball where they were for this frame.
                    if (startPos.y <= 120 && startPos.y >= 42 && startPos.x <= 147 && startPos.x >= 71)
                    {
                        if (startPos == endPos)
                        {
                            return;
                        }
                    }
                    else if (startPos.y <= 120 && startPos.y >= 37 && startPos.x <= 346 && startPos.x >= 257)
                    {
                        if (startPos == endPos)
                        {
                            return;
                        }
                    }
                    else if (startPos.y <= 1907 && startPos.y >= 1822 && startPos.x <= 1038 && startPos.x >= 945 && startPos == endPos)
                    {
                        return;
                    }


                    // Only the world x is used, clamped to -0.13..5.13, and the paddle keeps its
                    // y; for example, a pointer at world x 7 puts the paddle at 5.13.
                    mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
                        MovingColliderTrans.position = new Vector3(Mathf.Clamp(mousePos.x, -0.13000011f, 5.13f),
                            MovingColliderTrans.position.y, 0);

                }

                if (isShooting)
                {
                    return;
                }
                // Before launch, the controlled ball follows the paddle every frame, 0.14 units
                // above it.
                _CurrentCtrlBall.transform.position = MovingColliderTrans.position + Vector3.up * 0.14f;

            }

        



        }

    }


    /// <summary>
    /// Destroyed balls are collected first and removed in a second loop, because removing from
    /// _WorldBallsPool inside the first loop would skip the entry after each removal.
    /// </summary>
    private List<RigdiBall> TempDestory = new List<RigdiBall>();
    public void RecycleBall()
    {
        TempDestory.Clear();
        for (int i = 0; i < _WorldBallsPool.Count; i++)
        {
            if (_WorldBallsPool[i].GetIsDestory())
            {
                TempDestory.Add(_WorldBallsPool[i]);
            }
        }
        for (int i = 0; i < TempDestory.Count; i++)
        {
            _WorldBallsPool.Remove(TempDestory[i]);
            _TempBallsPool.Enqueue(TempDestory[i]);
        }
    }
    private void Press(Vector3 posPress)
    {
        // Press and UnPress arrive through the InputManager events subscribed in OnEnable, and
        // both are ignored once a shot is in flight.
        if (isShooting) return;
        isPressed = true;
        isUpPress = false;

    }

    private void UnPress()
    {
        if (isShooting) return;
        if (PanelManager.instance.uiMain.isInShop)
        {
            return;
        }


        isPressed = false;
        // The upward direction is set in every game mode, but only LevelBattle goes on to launch
        // the ball.
        _CurrentCtrlBall.SetDirectionVec2(Vector3.up);

        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            isShooting = true;
            isUpPress = true;
            // The launch is deferred 0.01 seconds on the logic scheduler, and isCurrentBall is
            // cleared at 0.1 seconds. Until then, RigdiBall.ChangeVert ignores this ball's
            // collisions.
            GameController._instance.mLogicScheduler.Schedule(
                () =>
                {
                    _CurrentCtrlBall.Moving(); // 发射球
                }, 0.01f, string.Empty);
            GameController._instance.mLogicScheduler.Schedule(() =>
            {
                _CurrentCtrlBall.isCurrentBall = false;
            }, 0.1f, string.Empty);
         


        }

    }

}
