namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A colour as hue (degrees, 0..360), saturation and value (0..1).
	/// </summary>
	public struct HsvColor
	{
		public double H;
		public double S;
		public double V;

		public HsvColor(double h, double s, double v)
		{
			H = h;
			S = s;
			V = v;
		}
	}
}
