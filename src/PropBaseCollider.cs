using UnityEngine;

public enum PropType
{
    AddHeard,
    scattering,
    Spliting,
    AddHeart = AddHeard,
}

/// <summary>
/// Base of the pieces that act when something passes them (pickups and bars). Hiding one only
/// turns off its collider, so its effects stay visible.
/// </summary>
public class PropBaseCollider : ChunkCollider
{
    public SpriteRenderer mSprite;
    public int _LiveRound;
    public bool HasUsed;

    private Collider2D mCollider;

    public override void Awake()
    {
        base.Awake();
        colliderType = ColliderType.prop;
        mSprite = GetComponent<SpriteRenderer>();
        mCollider = GetComponent<Collider2D>();
    }

    public virtual void InitProp(int roundTime)
    {
        _LiveRound = roundTime;
    }

    public virtual void MineTrigger(Collider2D other)
    {
        HasUsed = true;
    }

    public override void HideThisCollider()
    {
        mCollider.enabled = false;
    }

    public override void ShowThisCollider()
    {
        base.ShowThisCollider();
        mCollider.enabled = true;
    }
}
