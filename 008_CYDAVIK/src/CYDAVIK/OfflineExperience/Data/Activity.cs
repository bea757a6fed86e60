/*
 * Serializable record of one activity, holding a long id, a name, and string paths for its icon,
 * video, sound and info content.
 */
using System;

namespace CYDAVIK.OfflineExperience.Data
{
    [Serializable]
    public class Activity
    {
        public long Id { get; set; }
        public String Name { get; set; }
        public String IconPath { get; set; }
        public String VideoPath { get; set; }
        public String SoundPath { get; set; }
        public String InfoPath { get; set; }
    }
}
