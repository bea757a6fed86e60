namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the View of the celebrate pet action
    /// </summary>
    public interface IPetActionCelebrateView : IPetActionView
    {
    }
}
