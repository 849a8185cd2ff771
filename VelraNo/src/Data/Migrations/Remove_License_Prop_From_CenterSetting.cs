/*
 * Changes the database schema by dropping five columns, the account start and end dates, two
 * module flags and the system user count, from both the Offices and Clinics tables; the DbContext
 * attribute binds the step to ApplicationDbContext and the Migration id fixes its place in the
 * ordered migration history.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231101123013_Remove_License_Prop_From_CenterSetting")]
    public partial class Remove_License_Prop_From_CenterSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each DropColumn removes the column along with every value stored in it.
            migrationBuilder.DropColumn(
                name: "EndAccountDate",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "HasAutomationModule",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "HasVelraNoModule",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "NumberOfSystemUsers",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "StartAccountDate",
                table: "Offices");

            // The same five column names are dropped again here, this time from Clinics.
            migrationBuilder.DropColumn(
                name: "EndAccountDate",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "HasAutomationModule",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "HasVelraNoModule",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "NumberOfSystemUsers",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "StartAccountDate",
                table: "Clinics");
        }
    }
}
