/*
 * Moves the DoctorSettings table forward by removing one column and renaming another, and moves it
 * back by reversing those steps in the opposite order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241207102452_UpdateDoctorSetting")]
    public partial class UpdateDoctorSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, and Down recreates it empty.
            migrationBuilder.DropColumn(
                name: "PatientArchiveFilePath",
                table: "DoctorSettings");

            // A rename keeps each row's existing values, which are then read under the new column
            // name.
            migrationBuilder.RenameColumn(
                name: "ActiveElectronicPrescribeInQueue",
                table: "DoctorSettings",
                newName: "UseLightPenForVisit");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "UseLightPenForVisit",
                table: "DoctorSettings",
                newName: "ActiveElectronicPrescribeInQueue");

            // Nullable lets existing rows take the recreated column without a value.
            migrationBuilder.AddColumn<string>(
                name: "PatientArchiveFilePath",
                table: "DoctorSettings",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);
        }
    }
}
