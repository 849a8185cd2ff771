/*
 * Entity Framework Core migration that drops the UseServiceTariff column from CenterSettings on
 * upgrade and adds it back on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251002060124_RemoveUseTariffFromCenter")]
    public partial class RemoveUseTariffFromCenter : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, which Down cannot restore.
            migrationBuilder.DropColumn(
                name: "UseServiceTariff",
                table: "CenterSettings");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Re-added as a nullable bit with no default, so existing rows get NULL.
            migrationBuilder.AddColumn<bool>(
                name: "UseServiceTariff",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }
    }
}
