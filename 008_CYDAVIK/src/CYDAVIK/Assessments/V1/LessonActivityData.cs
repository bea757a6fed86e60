/*
 * A skill's id and name with the lessons under it.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1 {
    public class LessonActivityData{
        public int SkillId;
		public string SkillName;
		public List<LessonData> LessonData;
	}
}
