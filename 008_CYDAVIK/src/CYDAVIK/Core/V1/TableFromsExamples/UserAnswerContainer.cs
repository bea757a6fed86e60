/*
 * Serializable container of UserAnswer objects with an empty default constructor.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class UserAnswerContainer : SerializableContainer<UserAnswer>
    {
        public UserAnswerContainer()
        {
        }
    }
}
