namespace CYDAVIK.LearningPath.V2
{
    /// <summary>
    /// Popup where the user picks a prize.
    /// </summary>
    public interface IPrizePopupViewController : ILearningPathViewController
    {
		void Init();
    }
}
