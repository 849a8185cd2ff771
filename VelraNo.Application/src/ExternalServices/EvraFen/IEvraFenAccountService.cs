/*
 * Declares the single sign-on contract: login and logout redirect URLs, and exchanging a ticket
 * for a LoginResponse.
 */
using VelraNo.Application.DTOs.Responses.User;

namespace VelraNo.Application.ExternalServices.EvraFen;

public interface IEvraFenAccountService
{
    string GetSSoLoginRedirectUrl(string returnUrl);
    Task<LoginResponse> LoginAsync(string ticket, string returnUrl);
    string GetSSoLogOutRedirectUrl(string returnUrl);
}
