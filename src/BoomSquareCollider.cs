using DG.Tweening;
using UnityEngine;
/// <summary>
/// Boom square collider.
/// </summary>
public class BoomSquareCollider : ChunkCollider
{

	public override void Awake ()
	{
		base.Awake ();

	}

	public override void OnRaycast (int atk)
	{
		base.OnRaycast (atk);
		// Runs after base damage, so the check sees the score left after this hit; zero or less
		// triggers ExpChunk.
		if (Score <= 0) {
			ExpChunk ();
		}

	}

	public override void initChunk (int score)
	{
		base.initChunk (score);
		// The type is set after base init so the base cannot overwrite it.
		squareType = ColliderSquareType.Boom; // 设置为boom型方块
	}

	public override void ResetChunk ()
	{
		base.ResetChunk ();

	}

	// Hits each square on the cells around this one, as BarCollider hits a row.
	void ExpChunk ()
	{
		foreach (ChunkCollider chunk in GameController._instance.mapRoot.BaseColliders) {
			if (chunk.colliderType == ColliderType.square && chunk.gameObject.activeSelf && !chunk.isDestory
				&& Vector3.Distance (chunk.transform.localPosition, transform.localPosition) < 1.5f) {
				chunk.OnRaycast (1);
			}
		}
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
