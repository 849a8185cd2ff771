/*
 * Gives each reception an optional link to a doctor record. Up adds a nullable integer column to
 * Receptions, indexes it, and ties it to Doctors with a foreign key; Down removes those three
 * pieces in reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260309062526_AddTechnicalDoctorIdToReception")]
    /// <inheritdoc />
    public partial class AddTechnicalDoctorIdToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing Receptions rows stay valid holding null and no default value
            // is needed.
            migrationBuilder.AddColumn<int>(
                name: "TechnicalDoctorId",
                table: "Receptions",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_TechnicalDoctorId",
                table: "Receptions",
                column: "TechnicalDoctorId");

            // References Doctors.Id, so this must run after the column it constrains is added.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Doctors_TechnicalDoctorId",
                table: "Receptions",
                column: "TechnicalDoctorId",
                principalTable: "Doctors",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the constraint first, because the column cannot be removed while the foreign
            // key still refers to it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Doctors_TechnicalDoctorId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_TechnicalDoctorId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "TechnicalDoctorId",
                table: "Receptions");
        }
    }
}
