/*
 * A single synchronous call that returns the host address as a string.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IHostService
{
    string GetHostAddress();
}
