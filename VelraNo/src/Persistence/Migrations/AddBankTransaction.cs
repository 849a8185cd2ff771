/*
 * Entity Framework Core migration class; when this migration is rolled back, its Down step removes
 * the BankTransactions table from the database schema.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddBankTransaction : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every row it holds along with its structure.
            migrationBuilder.DropTable(
                name: "BankTransactions");
        }
    }
}
