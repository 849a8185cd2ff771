using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(global::VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20250522045407_AddFontSizeToCenterSetting")]
    public partial class AddFontSizeToCenterSetting : Migration
    {
    }
}
