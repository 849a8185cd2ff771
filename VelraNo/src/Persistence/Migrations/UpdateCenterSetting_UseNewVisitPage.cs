/*
 * Adds a required boolean UseNewVisitPage column to CenterSettings when applied, and drops it when
 * rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250712084819_UpdateCenterSetting_UseNewVisitPage")]
    public partial class UpdateCenterSetting_UseNewVisitPage : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so existing rows are filled with false, and "bit" is the
            // SQL Server column type for the bool.
            migrationBuilder.AddColumn<bool>(
                name: "UseNewVisitPage",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping loses any stored values, so applying Up again sets every row back to false.
            migrationBuilder.DropColumn(
                name: "UseNewVisitPage",
                table: "CenterSettings");
        }
    }
}
