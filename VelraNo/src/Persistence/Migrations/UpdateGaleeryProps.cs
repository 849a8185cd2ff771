/*
 * Rolls the database schema back when this Entity Framework Core migration is reverted. It removes
 * the Galleries-to-Doctors and Patients-to-Reagents links, drops Reagents.Phone and
 * CenterSettings.UseSharedGallery, and replaces Patients.ReagentId with a free-text Reagent
 * column. Galleries.DoctorId is made required, and its foreign key is then added back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250610081636_UpdateGaleeryProps")]
    public partial class UpdateGaleeryProps : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped first, because the column they depend on cannot be
            // altered or dropped while a constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_Galleries_Doctors_DoctorId",
                table: "Galleries");

            migrationBuilder.DropForeignKey(
                name: "FK_Patients_Reagents_ReagentId",
                table: "Patients");

            // The index on ReagentId has to go before that column is dropped.
            migrationBuilder.DropIndex(
                name: "IX_Patients_ReagentId",
                table: "Patients");

            migrationBuilder.DropColumn(
                name: "Phone",
                table: "Reagents");

            migrationBuilder.DropColumn(
                name: "ReagentId",
                table: "Patients");

            migrationBuilder.DropColumn(
                name: "UseSharedGallery",
                table: "CenterSettings");

            // Nullable and capped at 100 characters, so rows that already exist get null here.
            migrationBuilder.AddColumn<string>(
                name: "Reagent",
                table: "Patients",
                type: "nvarchar(100)",
                maxLength: 100,
                nullable: true);

            // EF Core sets any existing null DoctorId to the default of 0 before the column
            // becomes non-nullable.
            migrationBuilder.AlterColumn<int>(
                name: "DoctorId",
                table: "Galleries",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // With cascade, deleting a doctor also deletes that doctor's galleries.
            migrationBuilder.AddForeignKey(
                name: "FK_Galleries_Doctors_DoctorId",
                table: "Galleries",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
