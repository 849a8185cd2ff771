/*
 * Entity Framework Core migration that drops the AmountRecived column from RepairPackingLists on
 * upgrade and adds it back on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240505085616_RemoveAmountRecived")]
    public partial class RemoveAmountRecived : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes every value stored in it, and Down cannot bring those
            // values back.
            migrationBuilder.DropColumn(
                name: "AmountRecived",
                table: "RepairPackingLists");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is re-added as nullable, so existing rows need no default and come back
            // holding null.
            migrationBuilder.AddColumn<double>(
                name: "AmountRecived",
                table: "RepairPackingLists",
                type: "float",
                nullable: true);
        }
    }
}
