/*
 * A landing page that, after the base Awake, registers the buttons under the
 * FromPSD/background/Buttons path.
 */
using UnityEngine;

using CYDAVIK.Pages.V1;

public class StudentHomeLandingPage : BasePage
{
    protected override void Awake()
    {
        base.Awake();
        AddHandlerToAndRegisterButtons("FromPSD/background/Buttons");
    }
}
