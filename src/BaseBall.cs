/*
 * Moves a ball by casting rays instead of reacting to physics contacts. On each FixedUpdate while
 * moving and not returning, NumOfRays rays from the RayPoint transforms are cast along
 * DirectionVec2, and the first hit decides the outcome. A paddle hit rewrites the direction from
 * the hit offset, and the bottom wall flags the ball destroyed and returning. Any other hit is
 * forwarded by SendMessage as OnRaycast in battle or OnHitCast otherwise. SetDirectionVec2 turns
 * the transform toward the requested direction and reads the direction back from it.
 */
using UnityEngine;

public class BaseBall : MonoBehaviour
{
    [HideInInspector]
    public SpriteRenderer sprite;
    public float MovingForce;       // moving force
    private float CurrentForce;
    private Vector3 StartPoint;
    private Vector3 Origin;       // Xray 强sh射线起点

    public Vector3 BallOrigin
    {
        get
        {
            return Origin;
        }

    }


    private RaycastHit HitInfo; // Ray 调撞到物体的碰撞信息
    private float _LengthOfRay;    // Ray 强射线长度

    public float LengthOfRay
    {
        get
        {
            return _LengthOfRay;
        }
    }



    //射线的数量
    public int NumOfRays = 10;

    public float DistanceBetweenRays;
    [SerializeField]
    private Vector2 DirectionVec2;


    public Vector2 BallDir
    {
        get
        {
            return DirectionVec2;
        }
    }

    private Ray ray;                // ray

    public Collider2D mcollider;



    private Color hightColor;
    private Color DefineColor;
    private Vector3 DefineScale;

    private Vector3 RefPoint;       // 最近的一个反射点

    /// <summary>
    /// 射线的起点
    /// </summary>
    public Transform[] RayPoint;
    private BezierBase bezierBase;          // 贝塞尔曲线
    public BezierBase Bezier
    {
        get
        {
            return bezierBase;

        }
    }
    private bool hasRefPoint;       // 是否产生了新的反射点

    [SerializeField]
    private Collider2D totalCollider;

    private int atk = 1;
    public int Attack
    {
        get
        {
            return atk;
        }
        set
        {
            atk = value;
        }
    }

    [SerializeField]
    private bool goMoveing = false;

    [SerializeField]
    private bool move2placement = false;

    [SerializeField]
    private bool isDestory = false;
    #region doubele buff
    public bool IsHasDoubleBuff;
    #endregion

    public int ID;

    void Awake()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        bezierBase = GetComponent<BezierBase>();
        mcollider = GetComponent<Collider2D>();
        // The ray length is 2.4 times the collider's half-height, which is 1.2 times its full
        // height; a half-height of 0.25 gives 0.6.
        _LengthOfRay = 2.4f*(mcollider.bounds.extents.y);
        totalCollider = mcollider;
        // Spreads NumOfRays points across the half-width; with 10 rays and a half-width of 0.27,
        // the spacing is 0.03. NumOfRays must be above 1 for the spacing to be finite.
        DistanceBetweenRays = mcollider.bounds.extents.x / (NumOfRays-1);

        DefineColor = sprite.color;
        DefineScale = sprite.transform.localScale;
        hightColor = new Color(1, 0.84705883f, 0.8627451f, 1);

    }

    public bool GetIsDestory()
    {
        return isDestory;
    }

    RaycastHit2D[] hits = new RaycastHit2D[2];

    RaycastHit2D hit;


    /// <summary>
    /// Clearing the returning and destroyed flags lets FixedUpdate raycast again, and CurrentForce
    /// is restored to full.
    /// </summary>
    public void Moving()
    {

        goMoveing = true;
        totalCollider = mcollider;
        SetMove2placement(false);
        isDestory = false;

        totalCollider = mcollider;

        CurrentForce = MovingForce;

    }

    public void StopMoving()
    {
        goMoveing = false;
        SetMove2placement(false);

    }


    /// <summary>
    /// Attack stays at 1; the buff changes only the sprite's scale and color and sets the flag.
    /// </summary>
    public void DoubleBuff()
    {
        Attack = 1;
        sprite.transform.localScale = Vector3.one * 0.33f;
        sprite.color = hightColor;
        IsHasDoubleBuff = true;
    }
    public void RemoveDoubleBuff()
    {
        Attack = 1;
        sprite.transform.localScale = DefineScale;
        sprite.color = DefineColor;
        IsHasDoubleBuff = false;
        goMoveing = false;
        SetMove2placement(false);
        isDestory = false;
    }


    /// <summary>
    /// 设置小球的方向
    /// </summary>
    /// <param name="value"></param>
    public void SetDirectionVec2(Vector2 value)
    {
        // Rotates local up onto the requested direction and then reads world up back. The stored
        // DirectionVec2 is therefore unit length and includes any parent rotation.
        Vector3 rotation = Quaternion.FromToRotation(Vector3.up, value.normalized).eulerAngles;
        transform.localRotation = Quaternion.Euler(rotation);
        DirectionVec2 = transform.TransformDirection(Vector3.up);
    }

    /// <summary>
    /// 减速
    /// </summary>
    public void OnSlowSpeed()
    {
        // Force drops by 10%, and the scheduler restores MovingForce after 1 second. Calls within
        // that second compound: two calls give 0.81 of MovingForce until the first restore fires.
        CurrentForce *= 0.9f;
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            CurrentForce = MovingForce;
        }, 1, string.Empty);
    }

    public void SetMove2placement(bool value)
    {
        move2placement = value;
    }

    /// <summary>
    /// 设置小球销毁
    /// </summary>
    public void SetDestory()
    {
        isDestory = true;
    }

    void FixedUpdate()
    {
        // Raycasting runs only while the ball is moving and not returning to the drop point.
        if (goMoveing && !move2placement)
        {
            if (OnRaycasting())
            {

            }
            else
            {
                if (hasRefPoint)
                {
                    hasRefPoint = false;
                }
            }
        }

    }

    /// <summary>
    /// 检查正前方有没有碰撞体
    /// </summary>
    /// <returns></returns>
    bool OnRaycasting()
    {
        if (!goMoveing)
            return false;
        


        // RayPoint must hold at least NumOfRays entries, or the indexing throws.
        for (int i = 0; i < NumOfRays; i++)
        {
            // Rays are cast in RayPoint order, and the first one that hits returns, so at most one
            // collider is handled per physics step.
            Origin = RayPoint[i].position;
            
            ray = new Ray(Origin, DirectionVec2);

            // The mask 1<<9 | 1<<10 | 1<<12 (5632) limits hits to those three layers.
            hit = Physics2D.Raycast(Origin, ray.direction, LengthOfRay,
                1 << 9 | 1 << 10 | 1 << 12);

            if (hit.collider != null)
            {

                if (hit.collider.name.Equals("MovingCollider")){
                    // distanceX is the full straight-line distance from the hit to the paddle
                    // center, so hits farther out give a flatter bounce; directionX only picks
                    // which side was hit.
                    float distanceX = Vector3.Distance(hit.point,GameController._instance.mapRoot.shootGun.MovingColliderTrans.position);
                    float directionX = GameController._instance.mapRoot.shootGun.MovingColliderTrans.position.x - hit.point.x;
                    if (directionX >= 0)
                    {
                        // Hits at or below y 1.948 send the ball down, and higher ones send it up.
                        // With the paddle right of the hit and a distance of 0.5 below that line,
                        // the direction becomes (0.5, -1), which is not normalized.
                        if (hit.point.y <= 1.948f)
                        {
                            DirectionVec2 = new Vector3(distanceX, -1.0f);                            
                        }else
                        {
                            DirectionVec2 = new Vector3(-distanceX,1.0f);
                        }
                    }
                    else
                    {
                        if (hit.point.y <= 1.948f)
                        {
                            DirectionVec2 = new Vector3(-distanceX, -1.0f);
                        }
                        else
                        {
                            DirectionVec2 = new Vector3(distanceX, 1.0f);
                        }
                    }
                }
                else if (hit.collider.name.Equals("WallButtomTest"))
                {
                    
                    // Setting move2placement also stops further raycasting in FixedUpdate.
                    isDestory = true;
                    move2placement = true;
                }else  if (mGameData.OnBattle)
                {
                    // Without DontRequireReceiver, Unity logs an error if no component on the
                    // target has OnRaycast; the OnHitCast call below tolerates a missing receiver.
                    hit.collider.gameObject.SendMessage("OnRaycast", atk);
                }
                else
                {
                    hit.collider.gameObject.SendMessage("OnHitCast", atk, SendMessageOptions.DontRequireReceiver);
				}

				return true;
			}
		}
		return false;
	}
}
