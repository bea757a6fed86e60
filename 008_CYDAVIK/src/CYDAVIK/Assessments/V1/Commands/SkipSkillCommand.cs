/*
 * Empty marker command; the type itself is the message.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class SkipSkillCommand : ICommand {

    }
}
