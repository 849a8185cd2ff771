/*
 * Declares read operations on the external user directory: profile lookups and a full user
 * listing.
 */
namespace VelraNo.Application.ExternalServices.EvraFen;

public interface IEvraFenApiService
{
    /// <summary>
    /// The nullable result means callers must handle a lookup that yields no profile.
    /// </summary>
    Task<DTOs.GetProfileByNationalCodeModel.Response?> GetProfileByNationalCodeAsync(DTOs.GetProfileByNationalCodeModel.Request request);
    Task<List<DTOs.GetListOfUsersModel.Response>> GetListOfUsersAsync();
    Task<DTOs.GetProfileByUsernameModel.Response?> GetProfileByUsernameAsync(DTOs.GetProfileByUsernameModel.Request request);
}
