/*
 * Moves a ball through the physics engine: the Rigidbody2D velocity is set from DirectionVec2,
 * which SetDirectionVec2 stores already scaled by MovingForce, and ChangeVert turns collisions
 * into new velocities. Hitting the bottom wall marks the ball destroyed and returning, after which
 * Update holds it kinematic and eases it toward the shared drop point. A paddle hit aims the ball
 * by the contact offset. Other hits forward OnRaycast or OnHitCast and nudge travel that is nearly
 * horizontal or nearly vertical.
 */
using UnityEngine;

public class RigdiBall : MonoBehaviour
{
    public float MovingForce;       // moving force
    private float CurrentForce;
    [SerializeField]
    private Vector2 DirectionVec2;


    [HideInInspector]
    public SpriteRenderer sprite;


    public Collider2D mcollider;

    private Color hightColor;
    private Color DefineColor;
    private Vector3 DefineScale;

    private Vector3 RefPoint;       // 最近的一个反射点

    /// <summary>
    /// 射线的起点
    /// </summary>
    public Transform[] RayPoint;
    public bool isCurrentBall;
    
    
    private bool hasRefPoint;       // 是否产生了新的反射点



    private Collider2D totalCollider;




	private Rigidbody2D _rigidbody;

	public bool IsHasDoubleBuff;
    #region doubele buff

    #endregion
    [SerializeField]
    private bool goMoveing = false;

    [SerializeField]
    private bool move2placement = false;

    [SerializeField]
    private bool isDestory = false;

    public int ID;


    [SerializeField]
    private bool isInHasCollider = false;

    [HideInInspector]
    public bool isFirstRefect = false;

    [SerializeField] private bool CanChangeSpeed = true;
    private int atk = 1;
    public Vector2 BallDir
    {
        get
        {
            return DirectionVec2;
        }
    }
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
    public bool isWork = true;
    private void Awake()
    {
        sprite = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        mcollider = GetComponent<Collider2D>();
        _rigidbody = GetComponent<Rigidbody2D>();
        DefineColor = sprite.color;
        DefineScale = sprite.transform.localScale;
        hightColor = new Color(1, 0.84705883f, 0.8627451f, 1);
        totalCollider = mcollider;
    }
    public bool GetIsDestory()
    {
        return isDestory;
    }




    /// <summary>
    /// The velocity is copied from DirectionVec2 as it stands, so SetDirectionVec2 must be called
    /// first or the old direction is reused.
    /// </summary>
    public void Moving()
    {

        goMoveing = true;
        SetMove2placement(false);
        isDestory = false;
        _rigidbody.isKinematic = false;
        totalCollider = mcollider;
        _rigidbody.velocity = DirectionVec2;
    }

    public void StopMoving()
    {
        goMoveing = false;
        SetMove2placement(false);
        _rigidbody.velocity = Vector2.zero;
        // Kinematic with zero velocity keeps a parked ball from falling or being pushed by other
        // bodies.
        _rigidbody.isKinematic = true;
    }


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
        // Resetting CurrentForce here cancels any slowdown for the stored direction. For example,
        // value (3,4) with MovingForce 8 gives DirectionVec2 (4.8,6.4).
        CurrentForce = MovingForce;
        DirectionVec2 = CurrentForce * value.normalized;
    }

    /// <summary>
    /// 减速
    /// </summary>
    public void OnSlowSpeed()
    {
        // Only CurrentForce is lowered, and ChangeVert uses it for later bounces; the current
        // velocity is unchanged until then.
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




   
    void Update()
    {
        // A returning ball is held kinematic and moves 20 × deltaTime of the remaining distance
        // each frame, about a third per frame at 60 fps. Lerp clamps t to 1, so below 20 fps the
        // ball lands on the point at once.
        if (goMoveing && move2placement)
        {
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.isKinematic = true;
            Vector2 ballPos = transform.position;
            if (ballPos != mGameData.dropPoint)
            {
                transform.position = Vector3.Lerp(transform.position, mGameData.dropPoint, Time.deltaTime * 20);
                if (transform.position == new Vector3(mGameData.dropPoint.x,mGameData.dropPoint.y,0))
                {
                    totalCollider = mcollider;
                }
            }
            
                        
        }
    }
    void OnCollisionEnter2D(Collision2D other)
    {
        // Collisions are ignored while the ball is stopped or returning.
        if (other.collider != null && goMoveing && !move2placement)
        {
            ChangeVert(other);
        }


    }
    void ChangeVert(Collision2D other)
    {
        // The controlled ball ignores collisions until BBGun clears isCurrentBall, 0.1 seconds
        // after launch; isFirstRefect is not set in that case.
        if (isCurrentBall)
        {
            return;
        }
        if (other.collider.name == "WallButtomTest")
        {
            isDestory = true;
            move2placement = true;
        }
		else if (other.collider.name == "MovingCollider") {
            SoundManager.Instance.PlayBrickAudio();


            float distanceX = Vector3.Distance(other.contacts[0].point,GameController._instance.mapRoot.shootGun.MovingColliderTrans.position);
            float directionX = GameController._instance.mapRoot.shootGun.MovingColliderTrans.position.x - other.contacts[0].point.x;
			// distanceX/1 + distanceX doubles the distance, so 0.4 becomes 0.8 and the bounce gets
			// flatter before normalization.
			distanceX = (distanceX/1 +distanceX);
			if (directionX >= 0)
			{
				// Contacts at or below y 1.99 send the ball downward and higher ones upward; the
				// sign of x depends on the paddle side and on that height split.
				if (other.contacts [0].point.y <= 1.99f)
				{
					DirectionVec2 = new Vector3(distanceX, -1.0f);                            
				}else
				{
					DirectionVec2 = new Vector3(-distanceX,1.0f);
				}
			}
			else
			{
				if (other.contacts [0].point.y <= 1.99f)
				{
					DirectionVec2 = new Vector3(-distanceX, -1.0f);
				}
				else
				{
					DirectionVec2 = new Vector3(distanceX, 1.0f);
				}
			}
			// Normalizing and then scaling by CurrentForce gives every paddle bounce the same
			// speed; for example, (0.8,-1) becomes about (0.62,-0.78) times CurrentForce.
			DirectionVec2 = DirectionVec2.normalized;
			DirectionVec2 *= CurrentForce;
			_rigidbody.velocity = DirectionVec2;
			// The early return leaves isFirstRefect unchanged after a paddle bounce.
			return;

		} else {
			// A collider named "Layer 0" only plays a sound; anything else receives OnRaycast in
			// battle or OnHitCast otherwise.
			if (!other.collider.name.Equals ("Layer 0")) {
				if (mGameData.OnBattle) {
					other.collider.gameObject.SendMessage ("OnRaycast", atk);
				} else {
					other.collider.gameObject.SendMessage ("OnHitCast", atk, SendMessageOptions.DontRequireReceiver);
				}

			} else {
				SoundManager.Instance.PlayBrickAudio(); 
			}

			// The engine's post-contact velocity is the starting point, and directions outside
			// both bands below keep it unchanged.
			Vector3 value = _rigidbody.velocity.normalized;

			// Within 0.05 of horizontal, y gets -0.3 off WallButtom or a random ±0.3 otherwise.
			// The sum is not renormalized, so (1,0.02) off WallButtom becomes (1,-0.28) times
			// CurrentForce.
			if (value.y > -0.05f && value.y < 0.05f)
			{
				DirectionVec2 = value;
				if (other.collider.name.Equals ("WallButtom")) {
					DirectionVec2.y -= 0.3f;
				} else {
					DirectionVec2.y += Random.Range(-0.3f,0.3f);
				}

				_rigidbody.velocity = DirectionVec2*CurrentForce;
			}
			else if (value.x > -0.1f && value.x < 0.1f)
			{
				// Within 0.1 of vertical, a side wall pushes x 0.3 away from itself. Once
				// isFirstRefect is set, a random ±0.3 is added as well.
				DirectionVec2 = value;
				if (other.collider.name.Equals ("WallLeft")) {
					DirectionVec2.x += 0.3f;    
				} else  if (other.collider.name.Equals ("WallRight")) {
					DirectionVec2.x-=(0.3f);
				}

				if (isFirstRefect) {
					int r = Random.Range (0, 2);
					if (r == 0) {
						DirectionVec2.x += 0.3f;
					} else {
						DirectionVec2.x -= 0.3f;
					}
				}

				_rigidbody.velocity = DirectionVec2*CurrentForce;
			}
		}

		// Set after the first handled non-paddle collision; InitBallList clears it for the next
		// controlled ball.
		isFirstRefect = true;
    }
}
