/*
 * Persists the last classroom type, the default classroom type and the last teacher in
 * PlayerPrefs. Each setter writes one key and saves at once, and each getter reports whether its
 * key exists. Clear removes all three keys together, which ClassroomResetter triggers after a long
 * pause.
 */
using UnityEngine;

namespace CYDAVIK.Classroom.V1
{
    public static class ClassroomSaveState
    {
        private const string CLASSROOM_TYPE_KEY = "lastClassroomType";
        private const string TEACHER_KEY = "lastClassroomTeacher";
        private const string CLASSROOM_DEFAULT_TYPE_KEY = "classroomDefaultType";

        public static void SaveType(Classroom.Type classroomType)
        {
            // The enum is stored as its integer value and GetLastType casts it back, so
            // renumbering Classroom.Type changes what stored values mean.
            PlayerPrefs.SetInt(CLASSROOM_TYPE_KEY, (int)classroomType);
            PlayerPrefs.Save();
        }

        public static void SaveDefaultType(Classroom.Type classroomType)
        {
            PlayerPrefs.SetInt(CLASSROOM_DEFAULT_TYPE_KEY, (int)classroomType);
            PlayerPrefs.Save();
        }

        public static void SaveTeacher(string teacher)
        {
            PlayerPrefs.SetString(TEACHER_KEY, teacher);
            PlayerPrefs.Save();
        }

        public static void Clear()
        {
            PlayerPrefs.DeleteKey(CLASSROOM_TYPE_KEY);
            PlayerPrefs.DeleteKey(TEACHER_KEY);
            PlayerPrefs.DeleteKey(CLASSROOM_DEFAULT_TYPE_KEY);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// On a missing key, the out value is PRE_K and the result is false, so callers must check
        /// the return value to tell a default from a saved choice.
        /// </summary>
        public static bool GetLastType(out Classroom.Type lastClassroomType)
        {
            if (PlayerPrefs.HasKey(CLASSROOM_TYPE_KEY))
            {
                lastClassroomType = (Classroom.Type)PlayerPrefs.GetInt(CLASSROOM_TYPE_KEY);
                return true;
            }
            else
            {
                lastClassroomType = Classroom.Type.PRE_K;
                return false;
            }
        }

        public static bool GetDefaultType(out Classroom.Type defaultClassroomType)
        {
            if (PlayerPrefs.HasKey(CLASSROOM_DEFAULT_TYPE_KEY))
            {
                defaultClassroomType = (Classroom.Type)PlayerPrefs.GetInt(CLASSROOM_DEFAULT_TYPE_KEY);
                return true;
            }
            else
            {
                defaultClassroomType = Classroom.Type.PRE_K;
                return false;
            }
        }

        /// <summary>
        /// Returns false with null when no teacher has been saved; an empty string saved earlier
        /// still returns true.
        /// </summary>
        public static bool GetLastTeacher(out string lastTeacher)
        {
            if (PlayerPrefs.HasKey(TEACHER_KEY))
            {
                lastTeacher = PlayerPrefs.GetString(TEACHER_KEY);
                return true;
            }
            else
            {
                lastTeacher = null;
                return false;
            }
        }
    }
}
