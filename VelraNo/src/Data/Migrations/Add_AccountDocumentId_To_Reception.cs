/*
 * Swaps the Receptions table's boolean account-document flag for a nullable integer
 * account-document id on upgrade, and swaps it back on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240615060542_Add_AccountDocumentId_To_Reception")]
    public partial class Add_AccountDocumentId_To_Reception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the flag discards its stored values, and nothing carries them into the new
            // column.
            migrationBuilder.DropColumn(
                name: "AccountDocumentAdded",
                table: "Receptions");

            // Nullable so existing rows can take the column, each starting as null.
            migrationBuilder.AddColumn<int>(
                name: "AccountDocumentId",
                table: "Receptions",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "AccountDocumentId",
                table: "Receptions");

            // The column is non-null, so a default is needed, and every row, including ones that
            // held an id, reads false after rollback.
            migrationBuilder.AddColumn<bool>(
                name: "AccountDocumentAdded",
                table: "Receptions",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }
    }
}
