/*
 * Adds a nullable CreatorId column to DoctorReserveTimes that references Users.Id, with an index
 * on it, and Down undoes these steps in reverse order.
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
    [Migration("20250426071444_AddCreatorToReserveTime")]
    public partial class AddCreatorToReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows that already exist get null and the migration needs no default
            // value.
            migrationBuilder.AddColumn<int>(
                name: "CreatorId",
                table: "DoctorReserveTimes",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_DoctorReserveTimes_CreatorId",
                table: "DoctorReserveTimes",
                column: "CreatorId");

            // Runs after the column exists, because the constraint refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_DoctorReserveTimes_Users_CreatorId",
                table: "DoctorReserveTimes",
                column: "CreatorId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint comes off first, since it depends on the column dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_DoctorReserveTimes_Users_CreatorId",
                table: "DoctorReserveTimes");

            migrationBuilder.DropIndex(
                name: "IX_DoctorReserveTimes_CreatorId",
                table: "DoctorReserveTimes");

            // Runs last, once the foreign key and index that use this column are gone.
            migrationBuilder.DropColumn(
                name: "CreatorId",
                table: "DoctorReserveTimes");
        }
    }
}
