/*
 * Page button with a grid row and column; pressing it runs OpenActivityIC with the button's bound
 * id.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Navigation
{
    public class PageButtonView : BindedObject
    {
        public int row { get; set; }
        public int col { get; set; }

        public void HandlePress()
        {
            Facade.instance.Run(new OpenActivityIC(id));
        }
    }
}
