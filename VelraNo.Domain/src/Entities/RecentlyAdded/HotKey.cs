/*
 * Keyboard shortcut settings for an optional user, storing up to 100 characters of key text for
 * each of ten actions such as save, edit, delete and search.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class HotKey
{ 
    public int Id { get; set; }
    /// <summary>
    /// Nullable, so a row may exist with no user attached.
    /// </summary>
    public int? UserId { get; set; }
    [MaxLength(100)]
    public string Save { get; set; }
    [MaxLength(100)]
    public string MoveUp { get; set; }
    [MaxLength(100)]
    public string MoveDown { get; set; }
    [MaxLength(100)]
    public string Edit { get; set; }
    [MaxLength(100)]
    public string Delete { get; set; }
    [MaxLength(100)]
    public string Search { get; set; }
    [MaxLength(100)]
    public string Refresh { get; set; }
    [MaxLength(100)]
    public string Create { get; set; }
    [MaxLength(100)]
    public string Report { get; set; }
    [MaxLength(100)]
    public string Select { get; set; }
    public User User { get; set; }
}
