/*
 * Command carrying the level number that the graduation popup shows in its completion text.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.LearningPath.V2
{
  public class ShowGraduationPopupCommand : ICommand
  {
    public int CurrentLevel { get; set; }
  }
}
