/*
 * Stores a required chat text of up to 500 characters that belongs to one user.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DefaultChatMessage : BaseEntity
{ 
    [MaxLength(500)]
    [Required]
    public string Text { get; set; }
    public int UserId { get; set; }
    public virtual User User { get; set; }
}
