/*
 * EF Core migration that adds a required boolean column, CreatedByIxlaLix, to the
 * DoctorReserveTimes table in Up, and removes it again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250721115340_AddCreatedByIxlaLixToReserveTime")]
    public partial class AddCreatedByIxlaLixToReserveTime : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The false default fills the new non-nullable bit column for rows that already exist,
            // so the column can be added to a table that holds data.
            migrationBuilder.AddColumn<bool>(
                name: "CreatedByIxlaLix",
                table: "DoctorReserveTimes",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses its stored values; running Up again sets every row back to
            // false.
            migrationBuilder.DropColumn(
                name: "CreatedByIxlaLix",
                table: "DoctorReserveTimes");
        }
    }
}
