/*
 * Entity Framework Core migration for ApplicationDbContext that removes the AmountReceived column
 * from the DoneServices table on upgrade and adds it back on rollback.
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
            // Dropping the column deletes every stored value in it.
            migrationBuilder.DropColumn(
                name: "AmountReceived",
                table: "DoneServices");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get null; the values lost in Up are not restored.
            migrationBuilder.AddColumn<long>(
                name: "AmountReceived",
                table: "DoneServices",
                type: "bigint",
                nullable: true);
        }
    }
}
