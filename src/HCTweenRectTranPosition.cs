using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slide-in of a UI box: callers put it at Form, then PlayForward moves it to To over time
/// seconds on unscaled time, so it also plays while the game is paused.
/// </summary>
public class HCTweenRectTranPosition : MonoBehaviour
{
    public Vector3 Form;
    public Vector3 To;
    public float time = 0.3f;

    public void PlayForward()
    {
        transform.DOMove(To, time).SetUpdate(true);
    }
}
