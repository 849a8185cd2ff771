/*
 * Adds a non-nullable UseAttendance bit column to the CenterSettings table when applied, and drops
 * it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241128085837_UpdateCenterSettingAttedance")]
    public partial class UpdateCenterSettingAttedance : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, existing rows need the false default to be
            // filled in when it is added.
            migrationBuilder.AddColumn<bool>(
                name: "UseAttendance",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback discards every stored UseAttendance value, so running Up again sets all
            // rows back to false.
            migrationBuilder.DropColumn(
                name: "UseAttendance",
                table: "CenterSettings");
        }
    }
}
