/*
 * On Start, titles the page and builds one button per inspector-set link. Pressing a button sends
 * a navigation request named after its link.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CYDAVIK.Scaffolding
{
    public class NavigationPage : MonoBehaviour
    {
        public const string BUTTON_PREFAB_NAME   = "Link";
        public List<Link>   links                = new List<Link>();
        public string       pageName             = "Page Name";
        private void Start()
        {
            CreateLinkButtons();
        }

        public void CreateLinkButtons()
        {
            // The first Text found under the parent becomes the header; this lookup happens before
            // any link buttons exist.
            Text headerText = transform.parent.GetComponentInChildren<Text>();
            headerText.text = pageName;

            foreach (Link link in links)
            {
                GameObject button = Instantiate(Resources.Load(BUTTON_PREFAB_NAME)) as GameObject;
                button.transform.SetParent(transform, false);

                Button b = button.GetComponent<Button>();
                b.GetComponentInChildren<Text>().text = link.name;

                // Each foreach iteration has its own link variable, so every listener receives its
                // own link.
                b.onClick.AddListener(() =>
                {
                    OnLinkButtonPressed(link);
                });
            }
        }

        public void OnLinkButtonPressed(Link link)
        {
            print("Open scene " + link.name);
            // Both isWebview cases send the same NavigationEventRequestedSC named after the link.
            if(link.isWebview)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(link.name));
            }
            else
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(link.name));
            }
        }
    }
}
