/*
 * An EF Core migration that adds a nullable boolean UseCenterShift column to the CenterSettings
 * table on upgrade and removes it on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231113071741_AddCenterShiftSetting")]
    public partial class AddCenterShiftSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable and has no default, so rows already in the table hold NULL
            // after the upgrade.
            migrationBuilder.AddColumn<bool>(
                name: "UseCenterShift",
                table: "CenterSettings",
                type: "bit",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the column, which discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "UseCenterShift",
                table: "CenterSettings");
        }
    }
}
