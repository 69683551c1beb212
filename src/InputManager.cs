/*
 * While a battle runs, turns left-button presses into OnPress with the world point 10 units in
 * front of the main camera, and releases into OnUnPress; outside battle no events fire.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public delegate void InputAction(Vector3 pos);
    public static event InputAction OnPress;
    public delegate void InputAction2();
    public static event InputAction2 OnUnPress;

    void Update()
    {
        if(!mGameData.OnBattle)
        { return; }
        if (Input.GetMouseButtonDown(0))
        {
            if (OnPress != null)
            {
                OnPress(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10)));
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (OnUnPress != null)
            {
                OnUnPress();
            }
        }
    }
}
