/*
 * Keeps a user's browser appearance settings and quick-access links as two strings with no length
 * cap, linked through UserId.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class UiSetting : BaseEntity
    {
        public string BrowserAppearanceSetting { get; set; }
        public string QuickAccessLinks { get; set; }
        public int UserId { get; set; }

        public User User { get; set; }
    }
}
