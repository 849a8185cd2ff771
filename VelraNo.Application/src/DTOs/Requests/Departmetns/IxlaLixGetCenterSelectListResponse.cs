namespace VelraNo.Application.DTOs.Requests.Departmetns;
/// <summary>
/// Every field except CenterId may be null.
/// </summary>
public class IxlaLixGetCenterSelectListResponse
{
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
    public Guid CenterId { get; set; }
    public string? Name { get; set; }
    public string? Phone { get; set; }
    public AddressDto? Address { get; set; }
    public string? Email { get; set; }
    public string? SecretKey { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    /// <summary>
    /// Both sequences, and their items, may be null.
    /// </summary>
    public IEnumerable<string?>? ServiceNames { get; set; }
    public IEnumerable<string?>? Departments { get; set; }
    public string? CenterName { get; set; }
    public GeoLocationDto? GeoLocation { get; set; }

    /// <summary>
    /// Where the center is on the map: Lat the latitude, Lon the longitude.
    /// </summary>
    public class GeoLocationDto
    {
        public double? Lat { get; set; }
        public double? Lon { get; set; }
    }

    /// <summary>
    /// The center's city and its address with the unit code after a dash.
    /// </summary>
    public class AddressDto
    {
        public string? City { get; set; }
        public string? Location { get; set; }
    }
}
