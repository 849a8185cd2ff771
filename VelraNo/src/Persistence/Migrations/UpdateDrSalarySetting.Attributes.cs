#nullable disable

#pragma warning disable MA0051 // Method is too long
#pragma warning disable IDE1006 // Naming Styles

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20251218055836_UpdateDrSalarySetting")]
    public partial class UpdateDrSalarySetting : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
