/*
 * Button keyed by its GameObject name, so renaming the object in the scene changes the key.
 */
using UnityEngine;
using DG.Tweening;

namespace CYDAVIK.OfflineExperience.Buttons
{
    public class ConnectivityButton : OfflineExperienceButton {

        public override string ButtonKey
        {
            get { return this.gameObject.name; }
        }
    }
}
