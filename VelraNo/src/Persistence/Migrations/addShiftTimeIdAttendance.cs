/*
 * Entity Framework Core migration that links attendance records to shift times and makes a
 * reagent's user optional. Up drops the Reagents-to-Users foreign key, makes Reagents.UserId
 * nullable, adds a nullable Attendances.ShiftTimeId with an index and a foreign key to ShiftTimes,
 * then recreates the Reagents key. Down undoes these steps in reverse order and restores the
 * cascading, required UserId relationship.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260707075530_add-ShiftTimeId-Attendance")]
    public partial class addShiftTimeIdAttendance : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The constraint on UserId is removed first so the column can be altered, and it is
            // recreated once the change is made.
            migrationBuilder.DropForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents");

            migrationBuilder.AlterColumn<int>(
                name: "UserId",
                table: "Reagents",
                type: "int",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int");

            // Because the column is nullable, existing attendance rows get NULL and no default
            // value is needed.
            migrationBuilder.AddColumn<int>(
                name: "ShiftTimeId",
                table: "Attendances",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Attendances_ShiftTimeId",
                table: "Attendances",
                column: "ShiftTimeId");

            // No onDelete is given, so deleting a ShiftTimes row does not cascade to attendances.
            migrationBuilder.AddForeignKey(
                name: "FK_Attendances_ShiftTimes_ShiftTimeId",
                table: "Attendances",
                column: "ShiftTimeId",
                principalTable: "ShiftTimes",
                principalColumn: "Id");

            // Unlike the key this migration dropped, the recreated key has no cascade delete.
            migrationBuilder.AddForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Attendances_ShiftTimes_ShiftTimeId",
                table: "Attendances");

            migrationBuilder.DropForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents");

            // The index is dropped before its column because the index depends on that column.
            migrationBuilder.DropIndex(
                name: "IX_Attendances_ShiftTimeId",
                table: "Attendances");

            migrationBuilder.DropColumn(
                name: "ShiftTimeId",
                table: "Attendances");

            // Existing NULL UserId values take the default 0 so the column can become
            // non-nullable.
            migrationBuilder.AlterColumn<int>(
                name: "UserId",
                table: "Reagents",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            migrationBuilder.AddForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
