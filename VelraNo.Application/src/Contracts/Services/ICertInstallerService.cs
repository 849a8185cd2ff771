/*
 * Supplies a file's contents as a byte array, asynchronously.
 */
namespace VelraNo.Application.Contracts.Services
{
    public interface ICertInstallerService
    {
        Task<byte[]> GetFile();
    }
}
