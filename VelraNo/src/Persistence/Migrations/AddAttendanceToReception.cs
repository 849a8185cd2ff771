/*
 * Links receptions to attendances through a nullable foreign key and adds two nullable text
 * columns to attendances. Up applies these schema changes and Down undoes them in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251109063810_AddAttendanceToReception")]
    public partial class AddAttendanceToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing reception rows stay valid and simply have no attendance.
            migrationBuilder.AddColumn<int>(
                name: "AttendanceId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // Nullable, so existing attendance rows get null instead of needing a default value.
            migrationBuilder.AddColumn<string>(
                name: "AssistantIds",
                table: "Attendances",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DoctorIds",
                table: "Attendances",
                type: "nvarchar(max)",
                nullable: true);

            // Indexing the foreign key column speeds up finding the receptions of an attendance.
            migrationBuilder.CreateIndex(
                name: "IX_Receptions_AttendanceId",
                table: "Receptions",
                column: "AttendanceId");

            // No onDelete is given, so the default NoAction applies.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Attendances_AttendanceId",
                table: "Receptions",
                column: "AttendanceId",
                principalTable: "Attendances",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint is dropped first because its column cannot be removed while the
            // constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Attendances_AttendanceId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_AttendanceId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "AttendanceId",
                table: "Receptions");

            // Dropping these columns discards any data stored in them.
            migrationBuilder.DropColumn(
                name: "AssistantIds",
                table: "Attendances");

            migrationBuilder.DropColumn(
                name: "DoctorIds",
                table: "Attendances");
        }
    }
}
