using UnityEngine;

public enum ColliderType
{
    square,
    prop,
}

public enum ColliderSquareType
{
    Normal,
    Boom,
}

/// <summary>
/// A piece of the level. A square loses the ball's attack from its score on each hit and breaks
/// at zero; breaking the last square wins the level.
/// </summary>
public class ChunkCollider : MonoBehaviour
{
    public ColliderType colliderType;
    public ColliderSquareType squareType;
    public bool isDestory;
    public int Score;

    public ColliderSquareType SquareType
    {
        get { return squareType; }
    }

    public virtual void Awake()
    {
    }

    public virtual void initChunk(int score)
    {
        Score = score;
        squareType = ColliderSquareType.Normal;
        ResetChunk();
    }

    public virtual void ResetChunk()
    {
        isDestory = false;
        ShowThisCollider();
    }

    public virtual void OnRaycast(int atk)
    {
        // A broken square takes no more hits.
        if (isDestory)
        { return; }
        Score -= atk;
        if (Score > 0)
        { return; }
        isDestory = true;
        HideThisCollider();
        GameController._instance.mapRoot.OnCreateProp(transform.position);
        mGameData.currentSquareCount--;
        if (mGameData.currentSquareCount == 0)
        {
            OnLevelSuccess();
        }
    }

    /// <summary>
    /// The success side of MapRoot.Move2NextRound's fail branch.
    /// </summary>
    void OnLevelSuccess()
    {
        MapRoot mapRoot = GameController._instance.mapRoot;
        mGameData.gameResult = "victory";
        SoundManager.Instance.PlayRewardAudio();
        mapRoot.shootGun.MovingColliderTrans.gameObject.SetActive(false);
        mapRoot.shootGun.ReSetGun();
        mapRoot.CleanAddtionInQueue();

        GameController._instance.OpenUISettelment();
        PanelManager.instance.uISettelment.OnHCTweenForSuccess(1);
        GameController._instance.OpenUIMusic();
        PanelManager.instance.uIMusic.OnHCTweenForMusic(1);
        mGameData.OnBattle = false;
        mapRoot.shootGun.isShooting = true;
        mapRoot.shootGun.isUpPress = true;
        PanelManager.instance.uISettelment.ShowSuccessPanel();
    }

    public virtual void HideThisCollider()
    {
        gameObject.SetActive(false);
    }

    public virtual void ShowThisCollider()
    {
        gameObject.SetActive(true);
    }
}
