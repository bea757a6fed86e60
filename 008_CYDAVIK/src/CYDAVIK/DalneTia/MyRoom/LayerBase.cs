/*
 * Base for room layers: stores the Location handed in through LocationSet, which subclasses use
 * for loading registration and pass on to their items.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class LayerBase : MonoBehaviour
    {

        protected Location location;

        //--------------------------------------
        // PUBLIC METHODS
        //--------------------------------------

        public void LocationSet(Location location)
        {
            this.location = location;
        }

    }
}
