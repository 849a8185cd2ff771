/*
 * Schema migration for ApplicationDbContext: Up adds a nullable, unbounded Unicode column
 * CallServiceHost to Departments and restates ToothNumber in DoneServices and DentalStatus as
 * char(1); Down drops that column and restores the bare char type.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240806092141_AddCallServiceHost")]
    public partial class AddCallServiceHost : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullability is unchanged, so existing null tooth numbers stay valid; only the
            // declared type text changes.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            // Nullable with no default, so existing department rows get null and need no backfill.
            migrationBuilder.AddColumn<string>(
                name: "CallServiceHost",
                table: "Departments",
                type: "nvarchar(max)",
                nullable: true);

            // Applies the same ToothNumber change to DentalStatus.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any host values stored since Up ran.
            migrationBuilder.DropColumn(
                name: "CallServiceHost",
                table: "Departments");

            // oldType char(1) matches what Up set, so this reversal expects Up to have been
            // applied.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            // Mirrors the DoneServices reversal for DentalStatus.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);
        }
    }
}
