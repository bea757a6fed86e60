/*
 * One stored user answer: whether it is selected, string, int and bool input fields, and a flag
 * for no response.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class UserAnswer : CYDAVIK.Core.V1.Frameworks.MonoMVC.SerializableObject
    {
        public UserAnswer()
        {
        }

        public bool isSelected { get; set; }
        public string stringUserInput { get; set; }
        public int intUserInput { get; set; }
        public bool boolUserInput { get; set; }
        public bool isNoResponse { get; set; }
    }
}
