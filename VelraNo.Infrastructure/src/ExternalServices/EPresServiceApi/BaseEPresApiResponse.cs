namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

/// <summary>
/// The envelope of every prescription service reply; the clients return only its Data.
/// </summary>
public class BaseEPresApiResponse<T>
{
    public T Data { get; set; }
}
