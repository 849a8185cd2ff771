/*
 * Adds two nullable text columns to the DynamicReportSettings table for ApplicationDbContext, and
 * drops them again when the migration is reverted.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250916200954_UpdateDynamicReportSettings")]
    public partial class UpdateDynamicReportSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get no value and need no default; nvarchar(max) puts no
            // length limit on the stored text.
            migrationBuilder.AddColumn<string>(
                name: "DoctorIds",
                table: "DynamicReportSettings",
                type: "nvarchar(max)",
                nullable: true);

            // The maxLength of 400 matches the declared nvarchar(400) type, so longer values do
            // not fit the column.
            migrationBuilder.AddColumn<string>(
                name: "ReportTitle",
                table: "DynamicReportSettings",
                type: "nvarchar(400)",
                maxLength: 400,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards any data stored in it, so reverting loses saved values.
            migrationBuilder.DropColumn(
                name: "DoctorIds",
                table: "DynamicReportSettings");

            // Neither column depends on the other, so the order of the two drops does not matter.
            migrationBuilder.DropColumn(
                name: "ReportTitle",
                table: "DynamicReportSettings");
        }
    }
}
