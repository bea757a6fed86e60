namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Tells the view that the activity on this document has ended.
    /// </summary>
    public class EndActivityOC : OutputCommand
    {
        public EndActivityOC()
        {
        }

        public EndActivityOC(Document document, int tick = 0)
            : base(tick)
        {
            this.document = document;
        }

        public Document document { get; set; }
    }
}
