/*
 * Room create and update requests; UpdateRoomDto adds only an Id and inherits every validation
 * attribute.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;


namespace VelraNo.Application.DTOs.Requests.Room;

public class CreateRoomDto
{
    [MaxLength(150)]
    [Required]
    public string Name { get; set; }
    public int DepartmentId { get; set; }
    public RoomType? Type { get; set; }
    [MaxLength(50)]
    public string? QueueDisplayIp { get; set; }
    /// <summary>
    /// Null passes the Range check; a set value must be 1 to 9999.
    /// </summary>
    [Range(1, 9999)]
    public int? RoomNumber { get; set; }
    [Range(1, 9999, ErrorMessage = "شماره شروع صف می بایست بین 1001 تا 9001 باشد")]
    public int? QueueStartNumber { get; set; }
    /// <summary>
    /// When set, the value must start with http, https or ftp; null passes the Url check.
    /// </summary>
    [Url(ErrorMessage = "آدرس وارد شده معتبر نمی باشد")]
    public string CallServiceHost { get; set; }
}

public class UpdateRoomDto : CreateRoomDto
{
    public int Id { get; set; }
}
