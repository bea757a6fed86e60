namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Makes this model the current one; the facade switches to it as soon as the command is
    /// returned, so the next input command already runs on it.
    /// </summary>
    public class UpdateModelOC : OutputCommand
    {
        public UpdateModelOC(Model model, int tick = 0)
            : base(tick)
        {
            this.model = model;
        }

        public Model model { get; set; }
    }
}
