/*
 * Request and response of a paged service-list lookup by type. The request names a page number and
 * a type. The response gives the total count, the page number and size, and the items on that
 * page.
 */
namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

public static class ArmedForcesServiceListByTypeDto
{
    public class Request
    {
        public int PageNumber { get; set; }

        public string Type { get; set; }
    }

    public class Response
    {
        public int SumCount { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public List<DetailListDto> DetailList { get; set; }
    }

    /// <summary>
    /// One listed service with its names, its own and its parent's national numbers, a base price,
    /// coverage and shape. Price and coverage are strings.
    /// </summary>
    public class DetailListDto
    {
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string PersianName { get; set; }
        public string LatinName { get; set; }
        public string NationalNumber { get; set; }
        public string ParentNationalNumber { get; set; }
        public string ParentFullName { get; set; }
        public string BasePrice { get; set; }
        public string IsCovered { get; set; }
        public string Shape { get; set; }
        public string ShapeName { get; set; }
        public string UsedInCombinationDrugs { get; set; }
    }
}
