/*
 * Holds fixed data for the assessment screens: message templates, key and operation strings, lists
 * of supported template and display-type names, navigation and origin identifiers, a table from
 * integer ids to prefab paths, and the proficiency color palette. Every field is static and is set
 * when the type is first used. Static initializers run top to bottom, and the prefab table depends
 * on that order. The only behavior is GetColorForProficiency, which maps a level to a color and
 * falls back to the first color with a warning.
 */
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1 {
    public class AssessmentCenterConstants
    {
        /// <summary>
        /// Composite format string with one placeholder, {0}; calling string.Format on it with no
        /// argument throws FormatException.
        /// </summary>
        public static readonly string CONFIRM_ASSESSMENT_MESSAGE = "Are you sure you want to do this assessment with {0}?";
        /// <summary>
        /// This message has no placeholder. If it is ever passed through string.Format, any literal
        /// brace added to the text would need doubling.
        /// </summary>
        public static readonly string CONFIRM_RESET_MESSAGE = "Are you sure you would like to permanently delete the information of the assessment in progress?";

        public static readonly string CONFIRM_RESET_ACCEPT_TEXT = "Reset";

        /// <summary>
        /// {0} appears twice, so string.Format fills both places with the same first argument. A
        /// single value therefore serves both mentions in the sentence.
        /// </summary>
        public static readonly string CONFIRM_LESSON_CONFIRM_POPUP_TEXT = "To access these lessons, first make sure you are logged in to {0}'s account. Then click on the image of {0}’s avatar on the left-hand navigation bar and click on the My Lessons icon.";

        /// <summary>
        /// These are static readonly rather than const, so code built against this class reads the
        /// value at run time instead of copying the literal in at compile time.
        /// </summary>
        public static readonly string FIRST_TIME_KEY = "isAssessmentFirstTime";
        public static readonly string ASMT_ENDPOINT_KEY = "asm";

        public static readonly string USER_GET_ASSESSMENT_NOTIFICATIONS = "user_get_assessment_notifications";
        public static readonly string USER_DISMISS_ASSESSMENT_NOTIFICATIONS = "user_dismiss_assessment_notifications";

        /// <summary>
        /// Lowercase, hyphenated template names; their order has no meaning within this class.
        /// Several share a stem with the question prefab paths in AE_PREFAB_MAP, for example
        /// "text-question-compare" and Question_19_text-question-compare. No key ties a name to a
        /// map id, so the link is by naming only.
        /// </summary>
        public static readonly string[] SUPPORTED_TEMPLATES = {
            "text-question-no-answer",
            "single-image-multi-answer-horizontal",
            "single-image-multi-answer-vertical",
            "multi-image-multi-answer-horizontal",
            "no-question-multi-image-answer-horizontal",
            "single-image-multi-image-answer-horizontal",
            "multi-image-multi-image-answer-draggable-horizontal",
            "single-image-text-question-text-answer-horizontal",
            "text-question-text-answer-vertical",
            "single-image-text-question-no-answer-horizontal",
            "text-question-multi-answer-vertical",
            "single-image-no-answer",
            "no-question-multi-image-answer-vertical",
            "multi-image-single-answer-interactive-center",
            "single-image-no-answer-name",
            "five-image-five-image-answer-draggable-horizontal",
            "text-question-multi-answer",
            "single-question-select-a-sentence",
            "text-question-select-a-word",
            "text-question-compare",
            "three-group-multi-answer-sortable",
            "multi-text-multi-answer-horizontal",
            "single-text-multi-answer-vertical",
            "single-text-question-no-answer-vertical",
            "single-text-text-answer-vertical",
            "single-image-text-question-multi-answer-vertical",
            "create-a-pictograph-balloons",
            "create-a-pictograph-fruit",
            "single-image-text-question-text-answer",
            "multi-image-single-answer-interactive-center-100",
            "multi-image-single-answer-interactive-center-coins",
            "multi-image-circular-draggable-horizontal"
        };

        /// <summary>
        /// Single-element arrays, so a membership test against either one matches exactly one type
        /// name.
        /// </summary>
        public static readonly string[] SUPPORTED_MODAL_TYPES = {"modal"};
        public static readonly string[] SUPPORTED_BANNER_TYPES = {"banner-header"};


        /// <summary>
        /// GetColorForProficiency indexes this array by level minus one, so its four entries make
        /// levels 1 to 4 valid. It is private, so colors are reached only through that method.
        /// Components are in the 0 to 1 range with full alpha.
        /// </summary>
        private static readonly Color[] _proficiencyColors = {
            new Color(1f,0.42352942f,0.3137255f,1f),//#FF6C50
            new Color(0.92156863f,0.63529414f,0f,1f),// #EBA200 //R.235
            new Color(0.5411765f,0.88235295f,0.007843138f,1f),//#8AE102
            new Color(0.24705882f,0.8039216f,0.0627451f,1f)//#3FCD10
        };

        // Answer prefab names
        private static readonly string ASMT_ANSWER_PREFABNAME_FORMAT = "Answers/Answer_{0}";
        /// <summary>
        /// Both format strings take the prefab number or name as {0}, and both must stay above
        /// AE_PREFAB_MAP. Static initializers run in textual order, and a format still null at that
        /// point would make string.Format throw ArgumentNullException while the map is being built.
        /// </summary>
        private static readonly string ASMT_QUESTION_PREFABNAME_FORMAT = "Questions/Question_{0}";


        public static readonly string NAVIGATION_STUDENT_HOME = "StudentHomepageMain";
        public static readonly string NAVIGATION_PARENT_HOME = "ParentHomepage";

        /// <summary>
        /// Breadcrumb values are readable labels with spaces, unlike the NAVIGATION_ identifiers
        /// above, so the two groups cannot stand in for each other.
        /// </summary>
        public static readonly string BREADCRUMB_PARENT_HOME = "Parent Home";
        public static readonly string BREADCRUMB_PA_CENTER = "Assessment Center";

        /// <summary>
        /// Only the first destination is snake_case; the other two are camelCase. Each must
        /// therefore be copied exactly rather than built from a shared pattern.
        /// </summary>
        public static readonly string DESTINATION_COMPLETION = "completion_screen";
        public static readonly string DESTINATION_PACENTER_COMPLETE = "completionScreenThemeAssessmentCenterDefault";
        public static readonly string DESTINATION_ASMTPLAYER_COMPLETE = "completionScreenThemeAssessmentPlayerDefault";

        public static readonly string ORIGIN_ASSESSMENT_PLAYER = "ASSESSMENT_PLAYER";
        public static readonly string ORIGIN_PARENT_ASSESSMENT_CENTER = "PARENT_ASSESSMENT_CENTER";

        /// <summary>
        /// Negative keys give answer prefab paths and positive keys give question prefab paths.
        /// Traced examples: -2 formats to "Answers/Answer_02", -201 to "Answers/Answer_0201", and
        /// 14 to "Questions/Question_14_rods_and_cubes". Keys -40 and -103 use fixed paths outside
        /// the Answer_ pattern. A repeated key would make the initializer's Add throw
        /// ArgumentException, which fails type initialization for the whole class. Paths may share
        /// a stem, as 14 and 28 both end in rods_and_cubes. Reading an absent id with the indexer
        /// throws KeyNotFoundException, which TryGetValue avoids. readonly stops the field from
        /// being reassigned, not Add or Remove on this shared dictionary.
        /// </summary>
        public static readonly Dictionary<int, string> AE_PREFAB_MAP = new Dictionary<int, string>(){
            // Answer Prefabs
            { -2,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "02") },
            { -3,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "03") },
            { -4,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "04") },
            { -5,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "05") },
            { -6,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "06") },
            { -7,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "07") },
            { -8,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "08") },
            { -9,   string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "09") },
            { -11,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "11") },
            { -13,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "13") },
            { -14,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "14") },
            { -15,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "15") },
            { -17,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "17") },
            { -18,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "18") },
            { -19,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "19") },
            { -20,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "20") },
            { -22,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "22") },
            { -23,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "23") },
            { -24,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "24") },
            { -25,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "25") },
            { -26,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "26") },
            { -27,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "27") },
            { -29,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "29") },
            { -31,  string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "31") },
            { -201, string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "0201") },
            { -202, string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "0202") },
            { -203, string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "0203") },
            { -204, string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "0204") },
            { -500, string.Format(ASMT_ANSWER_PREFABNAME_FORMAT, "Other") },
            { -40,  "Answers/boolUserInput" },
            { -103, "Answers/inputBoolean" },

            // Question Prefabs
            { 1,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "01_Text-question-no-answer") },
            { 2,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "02_single-image-multi-answer-horizontal") },
            { 3,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "03_single-image-multi-answer-vertical") },
            { 4,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "04_multi-image-multi-answer-horizontal") },
            { 5,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "05_no-question-multi-image-answer-horizontal") },
            { 6,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "06_single-image-multi-image-answer-horizontal") },
            { 7,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "07_multi-image-multi-image-answer-draggable-horizontal") },
            { 8,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "08_single-image-text-question-text-answer-horizontal") },
            { 9,    string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "09_text-question-text-answer-vertical") },
            { 10,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "10_single-image-text-question-no-answer-horizontal") },
            { 11,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "11_text-question-multi-answer-vertical") },
            { 12,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "12_single-image-no-answer") },
            { 13,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "13_no-question-multi-image-answer-vertical") },
            { 14,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "14_rods_and_cubes") },
            { 15,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "15_single-image-no-answer-name") },
            { 16,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "16_text-question-multi-answer") },
            { 17,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "17_single-question-single-answer-vertical") },
            { 18,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "18_text-question-select-a-word") },
            { 19,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "19_text-question-compare") },
            { 20,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "20-singular-plural-container") },
            { 21,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "21_multi-text-multi-answer-horizontal") },
            { 22,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "22_single-text-multi-answer-vertical") },
            { 23,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "23_single-text-question-no-answer-vertical") },
            { 24,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "24_single-text-text-answer-vertical") },
            { 25,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "25_create-a-pictograph-balloons") },
            { 26,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "26_single-image-multi-answer-vertical") },
            { 27,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "27_single-image-text-question-text-answer")},
            { 28,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "28_rods_and_cubes")},
            { 29,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "29_create-a-pictograph-fruit")},
            { 30,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "30_money")},
            { 31,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "31_multi-image-circular-draggable-horizontal")},
            { 32,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "32-digital-analog-time-interactive") },
            { 201, string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "0201_single-image-multi-answer-vertical")},
            { 202,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "0202_droppable_container")},
            { 203, string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "0203_single-image-multi-answer-vertical")},
            { 204,   string.Format(ASMT_QUESTION_PREFABNAME_FORMAT, "0204_droppable_container")}
        };

        /// <summary>
        /// Valid levels run from 1 to the palette length, which is 4. For example, level 3 gives
        /// index 2, the third color.
        /// </summary>
        public static Color GetColorForProficiency(int proficiencyLevel) {
            if (proficiencyLevel >= 1 && proficiencyLevel <= _proficiencyColors.Length)
            {
                return _proficiencyColors[proficiencyLevel - 1];
            }
            
            // Out-of-range input such as 0, -1 or 5 logs a warning and returns the first color.
            // The method therefore returns a Color for any integer instead of throwing an index
            // exception.
            CYDAVIKLog.LogWarning(AssessmentLogCat.Core, "Invalid previous proficiency Level " + proficiencyLevel);
            return _proficiencyColors[0];
        }
    }
}
