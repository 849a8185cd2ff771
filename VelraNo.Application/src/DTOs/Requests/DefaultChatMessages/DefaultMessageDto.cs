/*
 * Pairs an Id with a required message text of at most 500 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DefaultChatMessages;
public class DefaultMessageDto
{
    public int Id { get; set; }
    [Required, MaxLength(500)]
    public string? Text { get; set; }
}
