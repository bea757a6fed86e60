/// <summary>
/// The axis along which a gradient runs: X is 0 and Y is 1.
/// </summary>
public enum gradientDirection
{
	X = 0,
	Y = 1,
}
