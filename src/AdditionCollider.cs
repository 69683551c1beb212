/*
 * Drives a falling pickup that, during battle, reacts once to touching either the bottom wall or
 * the paddle collider. InitProp shows it and sets a downward velocity of one unit per second, and
 * the first qualifying trigger hides and stops it. The bottom wall lowers mapRoot.CurrentSequence;
 * the paddle plays a sound, enables the effect object for propType and calls mapRoot for that
 * effect.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AdditionCollider : PropBaseCollider
{
	public PropType propType;
	public GameObject heartEffect;
	public GameObject scatteringEffect;
    public GameObject SplitingEffect;
	private Rigidbody2D _rigid;
	public override void Awake ()
	{
		base.Awake ();
		_rigid = GetComponent<Rigidbody2D> ();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Outside battle, triggers do nothing and HasUsed is left as it was.
		if (!mGameData.OnBattle) {
			return;
		}
		if (!HasUsed) {
			if (other.name.Equals ("WallButtomTest") ||other.name.Equals ("MovingCollider")) {
				MineTrigger (other);
			}
		}
	}

	public override void InitProp (int roundTime)
	{
		base.InitProp (roundTime);
		_LiveRound = roundTime;// 下降路程
		mSprite.enabled = true;

		_rigid.velocity = -Vector3.up; // 重力运动
		ShowThisCollider ();
	}

	public void StopMoveing (Vector3 EndPos)
	{
		_rigid.velocity = Vector3.zero;
		transform.position	= EndPos;
	}

	public override void MineTrigger (Collider2D other)
	{
		base.MineTrigger (other);
		mSprite.enabled = false;
		_rigid.velocity = Vector3.zero;
		HideThisCollider ();
		// Any other collider name that reaches MineTrigger still hides and stops the prop, but
		// runs no effect.
		if (other.name.Equals ("WallButtomTest")) {
			GameController._instance.mapRoot.CurrentSequence--;

		}
		else if (other.name.Equals("MovingCollider"))
		{
			if (propType == PropType.AddHeart)
			{
                SoundManager.Instance.PlayPropHeartAudio();

				GameController._instance.mapRoot.OnAddHeard ();
				heartEffect.SetActive (true);
			}else if (propType == PropType.scattering)
			{
                SoundManager.Instance.PlayPropAudio();

				GameController._instance.mapRoot.OnTriggerProp (1);
				scatteringEffect.SetActive (true);
				
			}else if (propType == PropType.Spliting)
			{
                SoundManager.Instance.PlayPropAudio();
                SplitingEffect.SetActive(true);
                GameController._instance.mapRoot.OnTriggerProp (0);

			}
				
		}
	}

	// 获得的道具（除了量外，其他效果如增加一横排球，直接使用）
	public override void HideThisCollider ()
	{
		base.HideThisCollider ();
		
	}

	public override void ShowThisCollider ()
	{
		base.ShowThisCollider ();
		// Clearing both flags lets a reused prop trigger again after the next InitProp.
		isDestory = false;
		HasUsed = false;
	}
}
