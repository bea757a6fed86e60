using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A message for the user; the view logs it and listeners may show it.
    /// </summary>
    public class ShowMessageOC : OutputCommand
    {
        public ShowMessageOC(string title, string message, int tick = 0)
            : base(tick)
        {
            this.title = title;
            this.message = message;
        }

        public string title { get; set; }
        public string message { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}", GetType().Name, title, message);
        }

        protected override float Execute(View view)
        {
            Debug.Log(title + ": " + message);
            return 0f;
        }
    }
}
