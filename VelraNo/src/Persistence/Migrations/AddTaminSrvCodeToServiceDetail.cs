/*
 * Schema migration that adds a nullable integer TaminSrvCode column to the ServiceDetails table,
 * and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250121092204_AddTaminSrvCodeToServiceDetail")]
    public partial class AddTaminSrvCodeToServiceDetail : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing ServiceDetails rows need no default value and hold NULL until
            // one is set.
            migrationBuilder.AddColumn<int>(
                name: "TaminSrvCode",
                table: "ServiceDetails",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes Up, and any values stored in the column are lost.
            migrationBuilder.DropColumn(
                name: "TaminSrvCode",
                table: "ServiceDetails");
        }
    }
}
