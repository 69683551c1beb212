/*
 * Bounces the object to a local Y over one second, then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

public class FallDownObj : MonoBehaviour {

    public void Emite(float End_y)
    {
        transform.DOLocalMoveY(End_y, 1).OnComplete(()=> { gameObject.SetActive(false); }).SetEase(Ease.OutBounce);
    }
}
