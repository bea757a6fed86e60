namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract for the web View Service within the Pet Park
    /// </summary>
    public interface IPetParkWebViewService
    {
        /// <summary>
        /// These setters pass context to the web view through cookies.
        /// </summary>
        void SetCookie(string key, string value);
        void SetPetItemId(string value);
        void SetPathId(string value);
        /// <summary>
        /// These take no value; the implementation decides which area to record.
        /// </summary>
        void SetPageArea();
        void SetLastActivityArea();
        void SetLessonId(string value);
    }
}
