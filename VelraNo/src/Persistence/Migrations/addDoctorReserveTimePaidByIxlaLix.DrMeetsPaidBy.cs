/*
 * Entity Framework Core migration that adds a non-null string PaidBy column to DrMeets and a
 * primary key on Id for DoctorReserveTimes, with Down undoing both in reverse order.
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

            // The default value fills rows already in DrMeets, so the non-null column can be added
            // to a table that holds data.
            migrationBuilder.AddColumn<string>(
                name: "PaidBy",
                table: "DrMeets",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "");

            // Creating the key fails if Id holds duplicate or null values.
            migrationBuilder.AddPrimaryKey(
                name: "PK_DoctorReserveTimes",
                table: "DoctorReserveTimes",
                column: "Id");

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes Up in reverse order, removing the key before the column.
            migrationBuilder.DropPrimaryKey(
                name: "PK_DoctorReserveTimes",
                table: "DoctorReserveTimes");

            // Dropping the column discards every stored PaidBy value.
            migrationBuilder.DropColumn(
                name: "PaidBy",
                table: "DrMeets");

        }
    }
}
