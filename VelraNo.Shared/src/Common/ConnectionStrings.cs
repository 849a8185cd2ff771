/*
 * Holds the one named connection string the application reads.
 */
namespace VelraNo.Shared.Common;

public class ConnectionStrings
{
    public string VelraNoConnection { get; set; }
}
