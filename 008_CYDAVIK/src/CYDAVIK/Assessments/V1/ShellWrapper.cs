/*
 * Controls the surrounding app shell by sending messages through the shared transmitter. It can
 * hide or show the shell panel, or report a native back-button press. Dispose shows the shell
 * again before dropping the transmitter, so the wrapper must not be used after Dispose.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Assessments.V1
{
    public class ShellWrapper : IShell
    {
        private ITransmitter _transmitter;

        public ShellWrapper()
        {
            _transmitter = Transmitter.instance;
        }
        
        public void Dispose()
        {
            this.ShowShell();
            _transmitter = null;
        }
        
        public void HideShell()
        {
            _transmitter.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
        }

        public void ShowShell()
        {
            _transmitter.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(true));
        }

        public void BackButton()
        {
            _transmitter.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }
    }
}
