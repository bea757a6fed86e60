namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A change for the view to show. The view plays its queue in order: it waits tick frames
    /// before a command, runs Execute and then every IMonoListener of the command's type, and
    /// plays the next one once the longest of the returned durations (seconds) has passed.
    /// </summary>
    public class OutputCommand
    {
        public OutputCommand()
        {
        }

        public OutputCommand(int tick)
        {
            this.tick = tick;
        }

        /// <summary>
        /// Frames the view waits before playing this command.
        /// </summary>
        public int tick { get; set; }

        internal float ExecuteOnView(View view)
        {
            return Execute(view);
        }

        /// <summary>
        /// Returns how long the command takes to play, in seconds.
        /// </summary>
        protected virtual float Execute(View view)
        {
            return 0f;
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
