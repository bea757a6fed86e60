/*
 * Button handlers that ask the MonoMVC facade to show the next table, passing false, or the
 * previous one, passing true.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableController : BindedObject
    {
        public void HandleButtonNextClick()
        {
            Facade.instance.Run(new ShowNextTableIC(false));
        }

        public void HandleButtonPrevClick()
        {
            Facade.instance.Run(new ShowNextTableIC(true));
        }
    }
}
