namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract for the View of the play pet action
    /// </summary>
    public interface IPetActionPlayView : IPetActionView
    {
    }
}
