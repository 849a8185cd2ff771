/*
 * Holds the input for listing related image groups and the id and name rows that come back. The
 * input requires a doctor and a patient on top of the fields inherited from BaseCenterDto.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Responses.RelatedImageGroup;

public class GetRelatedImageGroupsParams : BaseCenterDto
{
    /// <summary>
    /// [Required] never fails on a non-nullable int, so a missing DoctorId or PatientId binds as 0
    /// and is not rejected.
    /// </summary>
    [Required] public int DoctorId { get; set; }
    [Required] public int PatientId { get; set; }
}

public class GetRelatedImageGroupsResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
