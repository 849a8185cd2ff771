/*
 * An Entity Framework Core migration tied to ApplicationDbContext: applying it makes no schema
 * change, while rolling it back removes three SepasSetting columns from each of the Offices and
 * Clinics tables, deleting any values stored in them.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251019114357_UpdateSepasSetting")]
    public partial class UpdateSepasSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These three drops clear the SepasSetting columns from Offices.
            migrationBuilder.DropColumn(
                name: "SepasSetting_SiamId",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "SepasSetting_SystemId",
                table: "Offices");

            migrationBuilder.DropColumn(
                name: "SepasSetting_UniversityId",
                table: "Offices");

            // The same three column names are then dropped from Clinics, so rollback leaves both
            // tables without any of them.
            migrationBuilder.DropColumn(
                name: "SepasSetting_SiamId",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "SepasSetting_SystemId",
                table: "Clinics");

            migrationBuilder.DropColumn(
                name: "SepasSetting_UniversityId",
                table: "Clinics");
        }
    }
}
