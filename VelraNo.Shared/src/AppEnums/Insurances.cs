namespace VelraNo.Shared.AppEnums;

/// <summary>
/// Values are fixed, non-sequential identifiers; Azad is 1, not the first-declared value.
/// </summary>
public enum Insurances
{
    Tamin = 7,
    Salamat = 11,
    Azad = 1,
    /// <summary>
    /// No seed or caller gives this insurer's row id; the value only follows Azad.
    /// </summary>
    Bazrsi
}
