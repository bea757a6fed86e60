/*
 * Static factory that turns a teacher type string and a classroom grade into a prefab name, loads
 * that prefab from an asset bundle, then places and initializes its Teacher. The public Create
 * parses the string. Any string it does not recognize, "TEACHER_RANDOM" included, becomes one of
 * the first four types chosen at random, and the concrete name is saved so later sessions reuse
 * it. The private Create adds a grade suffix and builds a callback. LoadTeacher resolves the
 * bundle package and requests the instance. On success the callback parents the teacher, calls
 * Init, hands it to the caller and hides the loading indicator.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Assets.V2;
using Debug = UnityEngine.Debug;
using CYDAVIK.UI.V1;

namespace CYDAVIK.Classroom.V1
{
    public sealed class TeacherManager
	{
        #region enums/constants
        public enum TeacherType : int
        {
            TEACHER_WHITE = 0,
            TEACHER_BLACK = 1,
            TEACHER_ASIAN =2,
            TEACHER_LATIN =3,
            TEACHER_RANDOM =4,
            TEACHER_INTERNATIONAL =5
        }


        /// <summary>
        /// Exclusive upper bound for the integer Random.Range, so picks fall in 0..3, the first
        /// four enum values.
        /// </summary>
        private const int US_TYPES = 4;

        /// <summary>
        /// Indexed by the enum values 0 to 3; this array and m_teacherTypeStrings must stay in the
        /// same order.
        /// </summary>
        private static readonly string[] m_teachers = new string[] { "TeacherCaucasian", "TeacherAfrican", "TeacherAsian", "TeacherHispanic" };

        private static readonly string[] m_teacherTypeStrings = new string[] { "TEACHER_WHITE", "TEACHER_BLACK", "TEACHER_ASIAN", "TEACHER_LATIN" };


        #endregion
        bool m_isAnimationPlaying;

        #region instance methods
        #endregion


        #region static API
        /// <summary>
        /// E.g. "TEACHER_ASIAN" parses to TEACHER_ASIAN and is saved unchanged; "TEACHER_RANDOM"
        /// reaches the else branch and is replaced by a concrete pick.
        /// </summary>
        public static void Create (string teacherType,Classroom.Type classroomType, RectTransform parent, string teacherAudio, Action<Teacher> teacherReturn)
		{
			TeacherType teacherTypeParsed;
			if (teacherType == m_teacherTypeStrings[0])
			{
				teacherTypeParsed = TeacherType.TEACHER_WHITE;
			}
			else if (teacherType == m_teacherTypeStrings[1])
			{
				teacherTypeParsed = TeacherType.TEACHER_BLACK;
			}
			else if (teacherType == m_teacherTypeStrings[2])
			{
				teacherTypeParsed = TeacherType.TEACHER_ASIAN;
			}
			else if (teacherType == m_teacherTypeStrings[3])
			{
				teacherTypeParsed = TeacherType.TEACHER_LATIN;
			}
			else if(teacherType == "TEACHER_INTERNATIONAL")
			{
				teacherTypeParsed = TeacherType.TEACHER_INTERNATIONAL;
			}
			else
            {
				// A roll of 2 yields TEACHER_ASIAN and rewrites teacherType to "TEACHER_ASIAN", so
				// the save stores the concrete choice.
				int teacherTmp = UnityEngine.Random.Range(0, US_TYPES);
				teacherTypeParsed = (TeacherType)teacherTmp;
				teacherType = m_teacherTypeStrings[teacherTmp];
			}
			ClassroomSaveState.SaveTeacher(teacherType);
			Create(teacherTypeParsed, classroomType, parent, teacherAudio, teacherReturn);
        }

		/// <summary>
		/// The name is the base name plus a grade suffix, e.g. TEACHER_BLACK in PRE_K gives
		/// "TeacherAfricanK", and in FIRST_AND_SECOND_GRADE gives "TeacherAfrican1st"; other grades
		/// get no suffix.
		/// </summary>
		static void Create(TeacherType teacherType, Classroom.Type classroomType, RectTransform parent, string teacherAudio, Action<Teacher> teacherReturn)
		{
			StringBuilder prefabNamebuilder = new StringBuilder();

			switch (teacherType)
			{
				case TeacherType.TEACHER_WHITE:
					prefabNamebuilder.Append(m_teachers[0]);
					break;
				case TeacherType.TEACHER_BLACK:
					prefabNamebuilder.Append(m_teachers[1]);
					break;
				case TeacherType.TEACHER_ASIAN:
					prefabNamebuilder.Append(m_teachers[2]);
					break;
				case TeacherType.TEACHER_LATIN:
					prefabNamebuilder.Append(m_teachers[3]);
					break;
				case TeacherType.TEACHER_INTERNATIONAL:
					prefabNamebuilder.Append("TeacherInternational");
					break;
				// This random pick is not saved, unlike the pick in the string overload.
				case TeacherType.TEACHER_RANDOM:
					int teacher = UnityEngine.Random.Range(0, US_TYPES);
					prefabNamebuilder.Append(m_teachers[teacher]);
					break;
				default:
					break;
			}

			switch (classroomType)
			{
				case Classroom.Type.PRE_K:
					prefabNamebuilder.Append("K");
					break;
				case Classroom.Type.FIRST_AND_SECOND_GRADE:
					prefabNamebuilder.Append("1st");
					break;
				default:
					break;
			}


			// On a null prefab the loading indicator is hidden and teacherReturn is never called,
			// so the caller receives no teacher.
			System.Action<GameObject> teacherGLoaded = (GameObject teacher) => 
			{
				if (teacher == null)
				{
					Debug.LogError("Teacher prefab could not be loaded: " + prefabNamebuilder.ToString());
					LoadingIndicatorHandler.instance.ShowProgressIndicator (false, "ClassroomLoader");
					return;
				}
				ClassroomControl control = ClassroomControl.Find();
				Classroom c = control != null ? control.GetClassroom() : null;
				// Each lookup in the chain tolerates null; the classroom placeholder is preferred,
				// and it zeroes the local position.
				Transform placeholder = c != null ? c.m_teacherPlaceholder : null;
                if (placeholder != null)
                {
                    teacher.transform.SetParent(placeholder);
                    teacher.transform.localPosition = Vector3.zero;
                }
                else
                {
                    teacher.transform.SetParent(parent);
                    string teacherAssetname = prefabNamebuilder.ToString();
                    // The fallback position is in parent-local coordinates, and the two named
                    // prefabs use a slightly different x offset.
                    if (teacherAssetname.Contains("TeacherAfrican") || teacherAssetname.Contains("TeacherCaucasian"))
                    {
                        teacher.transform.localPosition = new Vector3(-443.0f, 295.0f, -30.0f);
                    }
                    else
                    {
                        teacher.transform.localPosition = new Vector3(-459f, 295f, -30f);
                    }
                }
                // Scale is reset after reparenting so the parent's scale does not distort the
                // character.
                teacher.transform.localScale = Vector3.one;

				Teacher teacherRef = teacher.GetComponent<Teacher>();
                // Init runs after parenting and before the caller receives the Teacher; the prefab
                // is expected to carry a Teacher component.
                teacherRef.Init(teacherAudio, teacherType);  
                teacherReturn(teacherRef);
				LoadingIndicatorHandler.instance.ShowProgressIndicator (false, "ClassroomLoader");
			};

			LoadTeacher (classroomType, prefabNamebuilder.ToString (), teacherGLoaded);
		}

		/// <summary>
		/// Grades without a package log a message and return null, and that null is still passed to
		/// the bundle request.
		/// </summary>
		public static string ClassRoomTypeToPackageName(Classroom.Type type)
		{
			if (type == Classroom.Type.FIRST_AND_SECOND_GRADE)
			{
				return Classroom.BUNDLE_1ST_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.PRE_K)
			{
				return Classroom.BUNDLE_K_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.INT_A)
			{
				return Classroom.BUNDLE_INTA_PACKAGE_NAME;
			}
			else if (type == Classroom.Type.INT_B)
			{
				return Classroom.BUNDLE_INTB_PACKAGE_NAME;
			}
			else
			{
				Debug.Log($"Grade does not support.");
			}
			return null;
		}

		/// <summary>
		/// Only the GameObject is forwarded; the success flag and request are dropped, and the
		/// callback treats null as a failed load.
		/// </summary>
		static void LoadTeacher (Classroom.Type type, string prefabName, Action<GameObject> onTeacherLoaded)
		{
			var callback = new BundleStorage.GetGameObjectCallback ((bool success, GameObject go, AssetBundleRequest request) =>
			{
				onTeacherLoaded (go);
			});

			var packageIdentifier = ClassRoomTypeToPackageName (type);

			BundleStorage.instance.GetInstantiatedGameObject (packageIdentifier, callback, prefabName);
		}




        #endregion
    }
}
