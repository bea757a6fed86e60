/*
 * Defines the log categories for assessment code. Each public static field holds one
 * CYDAVIKLogCategory built from its own name string, and calls such as CYDAVIKLog.Log pass one in
 * to tag their message.
 */
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.Assessments.V1 {
	public static class AssessmentLogCat
    {
        /// <summary>
        /// The fields are static but not readonly, so any code can replace a category with a new
        /// instance. Every log call made afterwards then uses the replacement.
        /// </summary>
        public static CYDAVIKLogCategory WebServices = new CYDAVIKLogCategory("AssessmentLogCatWebServices");
        public static CYDAVIKLogCategory PACenter = new CYDAVIKLogCategory("AssessmentLogCatCenter");
        public static CYDAVIKLogCategory Completion = new CYDAVIKLogCategory("AssessmentLogCatCompletion");
        public static CYDAVIKLogCategory Experience = new CYDAVIKLogCategory("AssessmentLogCatExperience");
        public static CYDAVIKLogCategory Commands = new CYDAVIKLogCategory("AssessmentLogCatCommands");
        public static CYDAVIKLogCategory Generic = new CYDAVIKLogCategory("AssessmentLogCatGeneric");
        public static CYDAVIKLogCategory Core = new CYDAVIKLogCategory("AssessmentLogCatCore");
        public static CYDAVIKLogCategory ASMTPlayer = new CYDAVIKLogCategory("AssessmentLogCatPlayer");
        public static CYDAVIKLogCategory Temp = new CYDAVIKLogCategory("AssessmentLogCatTemp");
    }
}
