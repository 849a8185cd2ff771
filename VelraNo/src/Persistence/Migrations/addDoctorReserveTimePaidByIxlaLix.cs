/*
 * EF Core migration that adds a required boolean PaidByIxlaLix column to the DoctorReserveTimes
 * table on Up and drops it on Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260115100444_add-DoctorReserveTime-PaidByIxlaLix")]
    public partial class addDoctorReserveTimePaidByIxlaLix : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, every existing row is filled with false when it
            // is added.
            migrationBuilder.AddColumn<bool>(
                name: "PaidByIxlaLix",
                table: "DoctorReserveTimes",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses its stored values, so re-applying Up resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "PaidByIxlaLix",
                table: "DoctorReserveTimes");
        }
    }
}
