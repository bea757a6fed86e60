/*
 * Add-pet result exposing an ErrorCode through its Error method.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
    using CYDAVIK.WebServices.V1;

    public interface IPetParkAddPetPayload
    {
        ErrorCode Error();
    }
}
