/*
 * Adds the Id of the status being changed to the add fields.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DentalStatus;
public class UpdateDentalStatusDto : AddDentalStatusDto
{
    public int Id { get; set; }
}
