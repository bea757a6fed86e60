using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The scene's controller: registers itself (and a view on the same object) with the facade.
    /// Subclasses with their own Awake call Init themselves.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        private void Awake()
        {
            Init();
        }

        public virtual void Init()
        {
            Facade.instance.SetNewController(this);
            var view = GetComponent<View>();
            if (view != null)
            {
                Facade.instance.SetNewView(view);
            }
        }
    }
}
