namespace VelraNo.Application.ExternalServices.Tamin.DarmanApiModels
{
	// Generic response body
	public abstract class TaminDarmanApiResponse<TData>
	{
		/// <summary>
		/// The payload sits at response.data.data, beneath two separate status fields. The outer class
		/// is abstract; the nested data class is concrete so Newtonsoft can instantiate it.
		/// </summary>
		public int status { get; set; }
		public string? family { get; set; }
		public string? reason { get; set; }
		public TaminDarmanApiResponseData<TData>? data { get; set; }
	}

	// Common data structure with generic type
	public class TaminDarmanApiResponseData<TData>
	{
		public int status { get; set; }
		public object statusDesc { get; set; }
		public object[] problems { get; set; }
		public TData? data { get; set; }
		public object warningToken { get; set; }
	}
}
