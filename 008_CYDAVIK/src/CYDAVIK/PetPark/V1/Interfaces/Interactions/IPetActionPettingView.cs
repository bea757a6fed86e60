namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the View of the petting pet action
    /// </summary>
    public interface IPetActionPettingView : IPetActionView
    {
    }
}
