/*
 * Binds one homepage button's view to its behaviour and chooses the sprites it shows. Init links
 * the view and behaviour, initializes the behaviour with the market location, and hands it a pair
 * of sprite names. When the button is active in the hierarchy, Init also initializes the view one
 * frame later. Only the classroom button gets sprite names. Its character comes from the shared
 * payload's teacher, a saved last teacher, or a random pick, and the chosen teacher is saved.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using CYDAVIK.Core.V1.Utils;
    using CYDAVIK.Classroom.V1;
    using CYDAVIK.WebServices.V1;

    public class StudentHomepageButtonViewController : MonoBehaviour
    {        
        [SerializeField]
        private StudentHomepageButtonView m_view;

        [SerializeField]
        private StudentHomepageButtonBehaviour m_behaviour;

        /// <summary>
        /// Identifies the button for Find and selects the sprite rule. It defaults to BASICS.
        /// </summary>
        [SerializeField]
        private StudentHomepageButtonType m_buttonType = StudentHomepageButtonType.BASICS;

        public static StudentHomepageButtonViewController Find(StudentHomepageButtonType buttonType)
        {
            // Searches the active controllers in the scene and returns the first one whose type
            // matches. With duplicates, the result depends on the order FindObjectsOfType returns;
            // when nothing matches, the result is null.
            StudentHomepageButtonViewController[] buttonVCs = FindObjectsOfType<StudentHomepageButtonViewController>();

            for(int i = 0; i < buttonVCs.Length; i++)
            {
                if (buttonVCs[i].m_buttonType == buttonType)
                {
                    return buttonVCs[i];
                }
            }

            return null;
        }

        public void Init(StudentHomepage.School schoolType, MarketLocation marketLocation)
        {
            if (m_view != null && m_behaviour != null)
            {
                this.m_behaviour.view = this.m_view;
                this.m_behaviour.Init(marketLocation);

                this.m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(this.m_buttonType, schoolType));

                // A coroutine cannot start on an inactive object, so an inactive button skips view
                // setup here.
                if (this.gameObject.activeInHierarchy)
                {
                    StartCoroutine(InitView(this.m_behaviour));
                }
            }
        }

        private IEnumerator InitView(StudentHomepageButtonBehaviour behaviour)
        {
            // Initializes the view one frame later, after the behaviour has already been
            // initialized and given its sprites.
            yield return null;
            this.m_view.Init(behaviour);
        }

        public void UpdateSprites(StudentHomepage.School schoolType)
        {
            this.m_behaviour.ChangeSprites(GetSpriteNamesByButtonType(this.m_buttonType, schoolType));
        }

        public StudentHomepageButtonType GetButtonType()
        {
            return this.m_buttonType;
        }

        /// <summary>
        /// Returns a pair made of a background key and a character sprite name. Every type except
        /// CLASSROOM gets a pair of two nulls.
        /// </summary>
        private KeyValuePair<string, string> GetSpriteNamesByButtonType(StudentHomepageButtonType buttonType, StudentHomepage.School schoolType)
        {
            string bgSpriteName = null;
            string charSpriteName = null;

            switch (buttonType)
            {
                case StudentHomepageButtonType.CLASSROOM:
                    GetClassroomTeacherSpriteNames(schoolType, out bgSpriteName, out charSpriteName);
                    break;
            }            

            KeyValuePair<string, string> returnValue = new KeyValuePair<string, string>(bgSpriteName, charSpriteName);
            return returnValue;
        }

        private void GetClassroomTeacherSpriteNames(StudentHomepage.School schoolType, out string key, out string value)
        {
            StudentHomepageInfoPayload homepagePayload = StudentHomepageControl.homepagePayload;

            key = null;
            value = null;

            // With no payload, PRE_K and FIRST_GRADE each pick a random character from their own
            // list, while INTERNATIONAL leaves both outputs null.
            if (homepagePayload == null)
            {
                if (schoolType == StudentHomepage.School.PRE_K)
                {
                    key = "classroom_k_images_student_homepage";
                    value = GetRandomFromList(Constants.Homepage.PreKClassroomCharactersSpriteNames);
                }

                if (schoolType == StudentHomepage.School.FIRST_GRADE)
                {
                    key = "classroom_1_images_student_homepage";
                    value = GetRandomFromList(Constants.Homepage.FirstGradeClassroomCharactersSpriteNames);
                }
            }
            else
            {
                //International schools have a static classroom
                if(homepagePayload.m_teacher == "TEACHER_INTERNATIONAL")
                {
                    // Both outputs stay null and no teacher is saved.
                    return;
                }

                string teacherID = homepagePayload.m_teacher;

                //For the "random" student homepage, pull the last random teacher they had,
                //and if none exist, create a local, random teacher id
                if (homepagePayload.m_teacher == "TEACHER_RANDOM")
                {
                    // The last saved teacher is reused. Only when none is saved is a random key
                    // drawn from the teacher key list.
                    bool succeeded = ClassroomSaveState.GetLastTeacher(out teacherID);
                    if (!succeeded)
                    {
                        teacherID = GetRandomFromList(Constants.Homepage.ClassroomTeacherCharacterKeys);
                    }
                }

                //Save the teacherID
                ClassroomSaveState.SaveTeacher(teacherID);

                //From the teacherID, look up the classroom image asset token
                int featuredClassroomIndex = Constants.Homepage.ClassroomTeacherCharacterKeys.FindIndex(instance => instance == teacherID);
                // The teacher's index in ClassroomTeacherCharacterKeys selects the matching entry
                // in the sprite list for the school, so those lists must be aligned with the key
                // list and be at least as long. For example, a teacher at index 2 gets the third
                // sprite. An unknown teacher leaves both outputs null.
                if (featuredClassroomIndex >= 0)
                {
                    if (schoolType == StudentHomepage.School.PRE_K)
                    {
                        key = "classroom_k_images_student_homepage";
                        value = Constants.Homepage.PreKClassroomCharactersSpriteNames[featuredClassroomIndex];
                    }

                    if (schoolType == StudentHomepage.School.FIRST_GRADE)
                    {
                        key = "classroom_1_images_student_homepage";
                        value = Constants.Homepage.FirstGradeClassroomCharactersSpriteNames[featuredClassroomIndex];
                    }
                }
            }
        }

        private T GetRandomFromList<T>(List<T> list)
        {
            System.Random random = new System.Random();
            // Returns an index in [0, Count). For an empty list, Next(0) returns 0 and the
            // indexing below throws.
            int randomIndex = random.Next(list.Count);
            return list[randomIndex];
        }
    }
}
