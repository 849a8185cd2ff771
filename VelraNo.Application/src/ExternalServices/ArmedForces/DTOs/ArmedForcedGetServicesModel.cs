/*
 * Describes the paged query for the services list and each returned service row. Request inherits
 * PagedParamData's members alongside its own optional filters.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

using VelraNo.Services.Responses.PagedList;

public static class ArmedForcedGetServicesModel
{
    /// <summary>
    /// Every filter is nullable, so a caller sets only the ones it needs and leaves the rest null.
    /// </summary>
    public class Request : PagedParamData
    {
        /// <summary>
        /// Type is filtered as int? but comes back as a string in Response.
        /// </summary>
        public int? Type { get; set; }
        public string? FullName { get; set; }
        public string? ShortName { get; set; }
        public string? LatinName { get; set; }
        public string? NationalNumber { get; set; }
        public string? ParentNationalNumber { get; set; }
        public string? ParentFullName { get; set; }
        /// <summary>
        /// BasePrice and IsCovered are filtered as strings, matching how Response returns them.
        /// </summary>
        public string? BasePrice { get; set; }
        public string? IsCovered { get; set; }
        public string? Shape { get; set; }
        public string? ShapeName { get; set; }
    }

    public class Response
    {
        public string? Type { get; set; }
        public string? FullName { get; set; }
        public string? ShortName { get; set; }
        /// <summary>
        /// PersianName and UsedInCombinationDrugs appear only in Response, so they cannot be used
        /// as filters.
        /// </summary>
        public string? PersianName { get; set; }
        public string? LatinName { get; set; }
        public string? NationalNumber { get; set; }
        public string? ParentNationalNumber { get; set; }
        public string? ParentFullName { get; set; }
        public string? BasePrice { get; set; }
        public string? IsCovered { get; set; }
        public string? Shape { get; set; }
        public string? ShapeName { get; set; }
        public string? UsedInCombinationDrugs { get; set; }
    }
}
