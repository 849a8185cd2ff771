namespace VelraNo.Application.Helpers;

/// <summary>
/// An id with the full name it stands for, e.g. a doctor picked for a report row.
/// </summary>
public record IdNamePair<TId, TName>(TId Id, TName FullName);
