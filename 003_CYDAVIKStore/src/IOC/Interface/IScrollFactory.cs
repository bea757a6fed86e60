/*
 * Builds an IScrollController for a given GameObject and has its own CleanUp.
 */
using CYDAVIK.Store.Interface;
using UnityEngine;

namespace CYDAVIK.Store.IOC.Interface
{
    public interface IScrollFactory
    {

        IScrollController Create( GameObject gameObject );

        void CleanUp ();
        
    }

}
