/*
 * Schema migration for the application database context: Up renames the Users fingerprint column,
 * adds a nullable binary column beside it and restates the ToothNumber type on two tables as
 * char(1), while Down undoes each step in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240729075015_UpdateFingerPrint")]
    public partial class UpdateFingerPrint : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming rather than dropping and re-adding keeps the values already stored in the
            // column.
            migrationBuilder.RenameColumn(
                name: "FingerPrint",
                table: "Users",
                newName: "FingerPrintImage");

            // Nullable so rows already in Users stay valid without needing a default value.
            migrationBuilder.AddColumn<byte[]>(
                name: "FingerPrintData",
                table: "Users",
                type: "varbinary(max)",
                nullable: true);

            // Under SQL Server a bare char is one character wide, so this makes the same width
            // explicit rather than changing stored values.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            // Same restatement for the DentalStatus table.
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
            // Dropping FingerPrintData discards any bytes written to it after Up ran.
            migrationBuilder.DropColumn(
                name: "FingerPrintData",
                table: "Users");

            // Restores the column name Up changed, keeping its data.
            migrationBuilder.RenameColumn(
                name: "FingerPrintImage",
                table: "Users",
                newName: "FingerPrint");

            // Returns the declared type to bare char, which is still one character wide.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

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
