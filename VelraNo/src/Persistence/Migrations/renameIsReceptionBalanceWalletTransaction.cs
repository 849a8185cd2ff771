/*
 * Renames the WalletTransactions column IsReceptionBalance to IsReceptionDebt when applied, and
 * back when reverted; the Migration attribute's ID orders it among ApplicationDbContext's
 * migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260504070855_rename-IsReceptionBalance-WalletTransaction")]
    public partial class renameIsReceptionBalanceWalletTransaction : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming, rather than dropping and re-adding the column, keeps each row's stored
            // value.
            migrationBuilder.RenameColumn(
                name: "IsReceptionBalance",
                table: "WalletTransactions",
                newName: "IsReceptionDebt");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Mirrors Up exactly, so reverting restores the prior column name.
            migrationBuilder.RenameColumn(
                name: "IsReceptionDebt",
                table: "WalletTransactions",
                newName: "IsReceptionBalance");
        }
    }
}
