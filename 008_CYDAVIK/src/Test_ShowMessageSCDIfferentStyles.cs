/*
 * Draws a column of immediate-mode buttons at the right edge of the screen for trying message
 * windows by hand. The first button hides all message windows. Each of the others sends a
 * ShowMessageSC built through a different constructor: plain text, a custom title, built-in
 * styles, labelled buttons with a callback, named content and a window type.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

public class Test_ShowMessageSCDIfferentStyles : MonoBehaviour
{ /// <summary>
  /// This is temporary unit test for ShowMessageSC command while we don't have any way to test things visually
  /// </summary>
  /// 
    void OnGUI()
    {

        int x = 0;
        // Screen.width / 14 is integer division, so a 1000-pixel screen gives 71-pixel squares and
        // xPosition is 1000 - 71 - 5 = 924.
        float width = Screen.width / 14;//allow that width and the height will be the same
        float height = Screen.width / 14;
        float xPosition = Screen.width - Screen.width / 14 - 5;

        // x++ yields the current row before incrementing, so the buttons stack downward at 0,
        // height, 2 * height and so on.
        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "x"))
        {
            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC());
        }

        // The Rect argument is evaluated before the label, so this button at row 1 is labelled 1
        // and each numbered label matches its row.
        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("This is message in default windows with default title"));
        }

        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("This is message in default windows, but title is not default", "This is new title"));
        }
        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("This is message with style withMouseOk ", "This is title", WindowStyle.DARK_BLUE_YES_NO, null, null, null, null, true));
        }

        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "" + x))
        {
            System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>() { "Continue", "Retry" };
            // ExampleOfCallBack receives the name of the button clicked in the message window.
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("This is message 4 = other style", "This is title", WindowStyle.LIGHT_BLUE_OK, ExampleOfCallBack, labels, null, null, true));
        }

        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "ela" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("WindowStyle", "GettingStatted", "WindowStyle_GettingStatted"));
        }

        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "ela" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("WindowStyle", "NoInternetConection", "WindowStyle_NoInternetConection"));
        }

        if (GUI.Button(new Rect(xPosition, x++ * height, width, height), "ela" + x))
        {
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("WindowStyle_NoInternetConection", typeof(NoInternetConnetionWindows)));
        }
        GUI.color = Color.white;
    }

    void ExampleOfCallBack(string clickedObject)
    {
        Debug.LogError("User select button + " + clickedObject);
    }
}
