/*
 * Popup window for kill-switch prompts that, after the base setup, asks the translation component
 * on the title, the message and each non-empty button label to refresh. Children are found by
 * name, "title", "message" and "label_" plus the label's index, anywhere under the window with
 * inactive ones included; a missing child or component is logged as an error and skipped.
 */
using System.Linq;
using UnityEngine;

public class KillSwitchWindow : Window
{
    protected override void InitWindow(string title, string message, string windowsStyle, System.Action<string> externalCallBack,
        System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockClose = false)
    {
        base.InitWindow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        if (title != null)
        {
            this.TranslateTextInChild("title", windowsStyle);
        }

        if (message != null)
        {
            this.TranslateTextInChild("message", windowsStyle);
        }
        
        // Indexes follow the order of lables, so label_0 matches the first entry, such as Remind
        // Me Later on informative prompts.
        for (int i = 0; i < lables.Count; i++)
        {
            var labelText = lables[i];
            if (!string.IsNullOrEmpty(labelText))
            {
                this.TranslateTextInChild("label_" + i, windowsStyle);
            }
        }
    }
    
    private void TranslateTextInChild(string childName, string windowsStyle)
    {
        var child = this.transform.GetComponentsInChildren<Transform>(true).Where(t => t.name == childName).FirstOrDefault();
        if (child == null)
        {
            Debug.LogError("Child with name " + childName + " not found in style windowsStyle = " + windowsStyle);
            return;
        }

        var translator = child.GetComponent<TextToTranslate_Popups>();
        if (translator == null)
        {
            Debug.LogError("no TextToTranslate_Popups component found in child with name " + childName + " not found in style windowsStyle = " + windowsStyle, this.gameObject);
            return;
        }

        translator.RefreshDumpKeyAndTranslate();
    }
}
