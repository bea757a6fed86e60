/*
 * Button keyed by its GameObject name, so renaming the object changes the key it reports.
 */
using UnityEngine;

namespace CYDAVIK.OfflineExperience.Buttons
{
	public class HamburgerButton : OfflineExperienceButton
	{
        public override string ButtonKey
        {
            get {
				return this.gameObject.name; 
            }
        }
	}
}
