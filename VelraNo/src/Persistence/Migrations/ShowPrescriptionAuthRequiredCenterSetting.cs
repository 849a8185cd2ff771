/*
 * Adds a required true/false column, ShowPrescriptionWithOtp, to the CenterSettings table when
 * applied, and removes it again when rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20241117192829_ShowPrescriptionAuthRequiredCenterSetting")]
    /// <inheritdoc />
    public partial class ShowPrescriptionAuthRequiredCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the false default is what fills every existing
            // CenterSettings row when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "ShowPrescriptionWithOtp",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values saved in it, so applying Up again resets
            // every row to false.
            migrationBuilder.DropColumn(
                name: "ShowPrescriptionWithOtp",
                table: "CenterSettings");
        }
    }
}
