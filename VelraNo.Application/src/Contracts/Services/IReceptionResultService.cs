namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// The reception result service; it has no operations yet.
/// </summary>
public interface IReceptionResultService
{
}
