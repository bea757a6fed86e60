/*
 * Serializable category holding a name, an icon path and a deep link path, plus an int array of
 * activity ids and an Activity array.
 */
using System;


namespace CYDAVIK.OfflineExperience.Data
{
    
    [Serializable]
    public class OfflineContentCategory
    {
        public string Name { get; set; }
        public string IconPath { get; set; }
        public string DeeplinkPath { get; set; }
        public int[] ActivityIds { get; set; }
        public Activity[] Activities { get; set; }
    }
}
