using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240929112357_AddInstallmentReminderToCenterSetting2")]
    public partial class AddInstallmentReminderToCenterSetting2 : Migration
    {
    }
}
