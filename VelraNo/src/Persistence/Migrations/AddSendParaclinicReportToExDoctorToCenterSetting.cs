/*
 * Schema migration for the ApplicationDbContext model: Up adds three non-nullable columns with
 * defaults to three existing tables, and Down drops those same columns to undo it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241120204133_AddSendParaclinicReportToExDoctorToCenterSetting")]
    public partial class AddSendParaclinicReportToExDoctorToCenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 is needed because the column is non-nullable, so rows already in
            // ParaClinicReports must get a value when it is added.
            migrationBuilder.AddColumn<int>(
                name: "NumberOfSendSmsToExternalDoctor",
                table: "ParaClinicReports",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Gender is stored as int, and existing ExternalDoctors rows all receive 0.
            migrationBuilder.AddColumn<int>(
                name: "Gender",
                table: "ExternalDoctors",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // The SQL type bit holds the bool, and existing CenterSettings rows start at false.
            migrationBuilder.AddColumn<bool>(
                name: "SendParaClinicReportToExternalDoctor",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the columns also deletes any values written to them since Up ran.
            migrationBuilder.DropColumn(
                name: "NumberOfSendSmsToExternalDoctor",
                table: "ParaClinicReports");

            migrationBuilder.DropColumn(
                name: "Gender",
                table: "ExternalDoctors");

            migrationBuilder.DropColumn(
                name: "SendParaClinicReportToExternalDoctor",
                table: "CenterSettings");
        }
    }
}
