/*
 * Indexes the ReceiverId and ReleaserId columns of WareHouseReleases and ties each to Users.Id
 * with a foreign key. Down undoes this in reverse order, dropping the constraints before the
 * indexes.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240708103948_AddWareHouseRelease2")]
    public partial class AddWareHouseRelease2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Indexes ReceiverId so lookups and joins from a release to its receiving user avoid a
            // full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_WareHouseReleases_ReceiverId",
                table: "WareHouseReleases",
                column: "ReceiverId");

            // Indexes ReleaserId the same way, for the releasing user.
            migrationBuilder.CreateIndex(
                name: "IX_WareHouseReleases_ReleaserId",
                table: "WareHouseReleases",
                column: "ReleaserId");

            // NoAction means deleting a Users row that a release still names as receiver is
            // rejected, not cascaded or set to null.
            migrationBuilder.AddForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases",
                column: "ReceiverId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            // Same rule for the releaser, so two foreign keys on this table point at Users.
            migrationBuilder.AddForeignKey(
                name: "FK_WareHouseReleases_Users_ReleaserId",
                table: "WareHouseReleases",
                column: "ReleaserId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys go first, before the indexes on the same columns are dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_Users_ReceiverId",
                table: "WareHouseReleases");

            migrationBuilder.DropForeignKey(
                name: "FK_WareHouseReleases_Users_ReleaserId",
                table: "WareHouseReleases");

            // Indexes are dropped only once neither constraint remains.
            migrationBuilder.DropIndex(
                name: "IX_WareHouseReleases_ReceiverId",
                table: "WareHouseReleases");

            migrationBuilder.DropIndex(
                name: "IX_WareHouseReleases_ReleaserId",
                table: "WareHouseReleases");
        }
    }
}
