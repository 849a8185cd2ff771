using System;

namespace VelraNo.Services.Dto.Requests;

/// <summary>
/// A public center id is the center's UniqeId with a kind prefix: "o_" for an office, "c_" for a
/// clinic, for example "c_5f0c...".
/// </summary>
public static class CenterIdExtensions
{
    private const string OfficePrefix = "o_";
    private const string ClinicPrefix = "c_";

    public static bool IsOfficeId(this string centerId) => centerId?.StartsWith(OfficePrefix, StringComparison.Ordinal) == true;

    public static bool IsClinicId(this string centerId) => centerId?.StartsWith(ClinicPrefix, StringComparison.Ordinal) == true;

    /// <summary>
    /// The Guid after the prefix; an id without a prefix is read whole. Throws FormatException when
    /// the rest is not a Guid.
    /// </summary>
    public static Guid ToCenterId(this string centerId)
    {
        ArgumentNullException.ThrowIfNull(centerId);
        var value = centerId.IsOfficeId() || centerId.IsClinicId() ? centerId[OfficePrefix.Length..] : centerId;
        return Guid.Parse(value);
    }

    /// <summary>
    /// The public center id of a center's UniqeId: "c_" before a clinic's, "o_" before an office's.
    /// </summary>
    public static string DeNormalizeCenterId(this Guid centerId, bool isClinic) => (isClinic ? ClinicPrefix : OfficePrefix) + centerId;
}
