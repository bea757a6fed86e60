/*
 * Maps each pet park API operation to a fixed endpoint name string. Every getter is virtual, so a
 * subclass can change the name used for one operation while keeping the rest, and CleanUp has no
 * state to release.
 */
namespace CYDAVIK.PetPark.V1
{
    public class PetParkEndpoints : Interfaces.IPetParkEndpoints
    {
        public PetParkEndpoints() { }

        public virtual string GET_UNITY_ASSETS { get { return "unity_get_assets"; } }

        public virtual string GET_PLATFORM_STORE { get { return "store_get"; } }

        public virtual string GET_INFO { get { return "pet_park_get_info"; } }

        public virtual string SAVE_NAME { get { return "pet_save_name"; } }

        public virtual string INTERACTION_COMPLETE { get { return "pet_park_complete_interaction"; } }

        public virtual string GET_FIRST_PET { get { return "pet_park_get_first_pet_options"; } }

        public virtual string GET_OWNED_PETS { get { return "pet_park_get_owned_pets"; } }

        public virtual string ADD_PET { get { return "pet_park_add_pet"; } }

        public virtual string SET_ACTIVE_PET { get { return "pet_park_set_active_pet"; } }

        public void CleanUp()
        {
            //do nothing
        }
    }
}
