using UnityEngine;

/// <summary>
/// Bezier curve component that BaseBall looks up on its object.
/// </summary>
public class BezierBase : MonoBehaviour
{
}
