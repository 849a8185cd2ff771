/*
 * Request body naming, by Id, the reserve time to confirm.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class ConfirmReserveTimeDto
{
    [Required]
    public int Id { get; set; }
}
