/*
 * Drives a logout panel's Animator by setting its Open and Close bool parameters to opposite
 * values, so that exactly one of them is true after either call.
 */
using UnityEngine;

public class LogoutAnimation : MonoBehaviour
{
    [SerializeField]
    private Animator _logoutAnimator;

    private readonly string _logoutPressed = "Open";
    private readonly string _logoutReleased = "Close";

    public void OpenLogout()
    {
        _logoutAnimator.SetBool(_logoutPressed, true);
        _logoutAnimator.SetBool(_logoutReleased, false);
    }

    public void CloseLogout()
    {
        _logoutAnimator.SetBool(_logoutPressed, false);
        _logoutAnimator.SetBool(_logoutReleased, true);
    }
}
