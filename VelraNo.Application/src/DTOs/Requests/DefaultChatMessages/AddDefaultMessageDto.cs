/*
 * Carries a default chat message text, required and at most 500 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.DefaultChatMessages;

public class AddDefaultMessageDto
{
    [Required, MaxLength(500)]
    public string? Text { get; set; }
}
