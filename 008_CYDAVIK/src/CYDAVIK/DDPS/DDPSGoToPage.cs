/*
 * Click action carrying a target page ID; its OnClick is empty.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSGoToPage : DDPSClickAction
    {
        public string m_pageID;

        public override void OnClick()
        {
        }
    }
}
