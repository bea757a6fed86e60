/*
 * Screen aspect ratios; UNKNOWN is 0, so it is the default for unset fields.
 */
namespace CYDAVIK.Core.V1.Settings
{
	public enum AspectRatio
	{
		UNKNOWN,

		WIDE_19_9,
    
    WIDE_18half_9,

    WIDE_16_10,

    WIDE_16_9,

		STANDARD_4_3,

		STANDARD_3_2,
	}
}
