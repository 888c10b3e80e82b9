namespace Happy.Utils
{
	/// <summary>
	/// A closed range from Min to Max.
	/// </summary>
	public class Interval<T>
	{
		public readonly T Min;
		public readonly T Max;
		
		public Interval( T min, T max )
		{
			this.Min = min;
			this.Max = max;
		}
	}
	
	static public class FloatExtensions
	{
		/// <summary>
		/// Maps value linearly from one interval onto the other, without clamping:
		/// 0.5 from [0,1] to [0.8,0.87] is 0.835.
		/// </summary>
		static public float Remap( this float value, Interval<float> from, Interval<float> to )
		{
			return to.Min + ( value - from.Min ) / ( from.Max - from.Min ) * ( to.Max - to.Min );
		}
	}
}
