namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

/// <summary>
/// The envelope of a successful reply of the armed forces prescription service; only Data is read.
/// </summary>
public class ArmedForcesBaseResponseDto<T>
{
    public T Data { get; set; }
}
