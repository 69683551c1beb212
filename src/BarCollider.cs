/*
 * Drives a bar-shaped prop that, when a collider on layer 8 enters it, enables its lightning
 * effect and deals one hit to every active, undestroyed square in its row or column. When
 * Direction is true, Awake turns the bar 90 degrees and hits use the row test; when false, they
 * use the column test.
 */
using DG.Tweening;
using UnityEngine;

public class BarCollider : PropBaseCollider
{


    public bool Direction;
    private GameObject effects_shandian;
    public override void Awake ()
	{
		base.Awake ();
		// The prop is initialized once in Awake with a round value of 1; the InitProp override
		// adds nothing beyond the base call.
		InitProp (1);
        if (Direction)
        {
            transform.localRotation = Quaternion.Euler(0f,0f,90f);
        }
        effects_shandian = transform.Find("effects_shandian").gameObject;


    }
	

	public override void InitProp (int roundTime)
	{
		base.InitProp (roundTime);
	


	}

	/// <summary>
	/// The empty override, which skips the base call, means raycast hits on the bar itself have no
	/// effect.
	/// </summary>
	public override void OnRaycast (int atk)
	{
	}

    void  OnTriggerEnter2D(Collider2D other)
    {
        MineTrigger(other);
    }

    // 从外部打击击中时候
    public override void MineTrigger (Collider2D other)
    {
        base.MineTrigger(other);
        // Layer 9 contacts only run the base MineTrigger; only a layer 8 contact fires the laser
        // and hits squares.
        if (other.gameObject.layer == 9)
        {
        }else if (other.gameObject.layer == 8)
        {
            CreateLaser();
            hiteOnSquare();
        }
    }

    private void hiteOnSquare()
    {
        for (int i = 0; i < GameController._instance.mapRoot.BaseColliders.Count; i++)
        {
            // Each collider is reached through mapRoot.BaseColliders on every check, and only
            // squares that are active and not destroyed qualify.
            if (GameController._instance.mapRoot.BaseColliders[i].colliderType == ColliderType.square
                && GameController._instance.mapRoot.BaseColliders[i].gameObject.activeSelf
                && !GameController._instance.mapRoot.BaseColliders[i].isDestory)
            {
                if (Direction)
                {
                    // Coordinates are compared with exact float equality, so a square counts as
                    // aligned only if its y (or x) matches the bar's exactly; a square 0.001 off
                    // is passed over.
                    if (transform.position.y == GameController._instance.mapRoot.BaseColliders[i].transform.position.y)
                    {
                        GameController._instance.mapRoot.BaseColliders[i].OnRaycast(1);

                    }
                }
                else
                {
                    if (transform.position.x == GameController._instance.mapRoot.BaseColliders[i].transform.position.x)
                    {
                        GameController._instance.mapRoot.BaseColliders[i].OnRaycast(1);

                    }
                }
            }
        }
    }

    private void CreateLaser()
    {
        effects_shandian.SetActive(true);
    }
    public override void HideThisCollider ()
	{
		base.HideThisCollider ();
	}

	public override void ShowThisCollider ()
	{
		base.ShowThisCollider ();
    }

	
}
