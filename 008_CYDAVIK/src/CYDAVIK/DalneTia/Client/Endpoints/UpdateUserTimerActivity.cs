using CYDAVIK.DalneTia.Models.User;

namespace CYDAVIK.DalneTia.Client.Endpoints
{
    /// <summary>
    /// Reply to reporting used play time: the user's timer as the server holds it afterwards.
    /// </summary>
    public class UpdateUserTimerActivity : GetUserTimerActivity
    {
        public UpdateUserTimerActivity() { }

        public override string ToString()
        {
            return "[UpdateUserTimerActivity] " + base.ToString();
        }
    }
}
