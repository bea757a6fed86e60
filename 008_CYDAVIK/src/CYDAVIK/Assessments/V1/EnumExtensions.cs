/*
 * Tests two enum values for any shared set bit after converting both to unsigned 64-bit integers.
 */
using System;

namespace CYDAVIK.Assessments.V1 {
	public static class EnumExtensions
    {
        public static bool HasFlag(this Enum val, Enum flag)
        {
            ulong intVal = Convert.ToUInt64(val);
            ulong intFlag = Convert.ToUInt64(flag);
            
            return (intVal & intFlag) != 0;
        }
    }
}
