namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Drops the output commands still waiting in the view's queue.
    /// </summary>
    public class ResetCommandQueueOC : OutputCommand
    {
        public ResetCommandQueueOC(int tick = 0)
            : base(tick)
        {
        }

        protected override float Execute(View view)
        {
            view.ClearCommandQueue();
            return 0f;
        }
    }
}
