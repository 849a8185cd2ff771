namespace VelraNo.Application.Contracts.Services.Common;

/// <summary>
/// Marks a class that the start registers against its interfaces as a singleton.
/// </summary>
public interface ISingletonDependency
{
}
