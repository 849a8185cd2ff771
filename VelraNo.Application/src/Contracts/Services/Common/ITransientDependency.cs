namespace VelraNo.Application.Contracts.Services.Common;

/// <summary>
/// Marks a class that the start registers against its interfaces with a transient lifetime.
/// </summary>
public interface ITransientDependency
{
}
