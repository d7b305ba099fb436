/*
 * Locks and hides the mouse cursor once the singleton instance is set up.
 */
using UnityEngine;

public class CursorManager : Singleton<CursorManager>
{
    private void Awake()
    {
        base.Awake();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
