/*
 * Login request for an integrated app that carries only its secret key.
 */
namespace VelraNo.Application.DTOs.Requests.Integration
{
    public record LoginIntegratedAppDto
    {
        /// <summary>
        /// کلید امنیتی
        /// </summary>
        public string? SecretKey { get; init; }
    }
}
