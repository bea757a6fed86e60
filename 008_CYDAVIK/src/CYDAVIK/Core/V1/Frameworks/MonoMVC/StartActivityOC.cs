namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Tells the view that the activity starts on this document.
    /// </summary>
    public class StartActivityOC : OutputCommand
    {
        public StartActivityOC()
        {
        }

        public StartActivityOC(Document document, int tick = 0)
            : base(tick)
        {
            this.document = document;
        }

        public Document document { get; set; }
    }
}
