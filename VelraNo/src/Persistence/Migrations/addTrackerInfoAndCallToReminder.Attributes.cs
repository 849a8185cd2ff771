#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260525071138_addTrackerInfoAndCallToReminder")]
    public partial class addTrackerInfoAndCallToReminder : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
