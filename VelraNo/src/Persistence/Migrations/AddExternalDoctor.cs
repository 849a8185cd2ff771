/*
 * Entity Framework Core migration whose Down step removes the link from Receptions to an
 * ExternalDoctors table, dropping the constraint, the table, the index and the column in turn.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddExternalDoctor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropped first, since the referenced table cannot be dropped while this constraint
            // points at it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_ExternalDoctors_ExternalDoctorId",
                table: "Receptions");

            migrationBuilder.DropTable(
                name: "ExternalDoctors");

            // The index goes before the column it covers.
            migrationBuilder.DropIndex(
                name: "IX_Receptions_ExternalDoctorId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "ExternalDoctorId",
                table: "Receptions");
        }
    }
}
