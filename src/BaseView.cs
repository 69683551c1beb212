using UnityEngine;

/// <summary>
/// Base of the UI panels that PanelManager opens and closes.
/// </summary>
public class BaseView : MonoBehaviour
{
}
