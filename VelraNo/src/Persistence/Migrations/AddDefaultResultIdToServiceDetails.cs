/*
 * Replaces the free-text default result on ServiceDetails with a nullable integer reference to a
 * ServiceResults row; Down undoes each step in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251130092237_AddDefaultResultIdToServiceDetails")]
    public partial class AddDefaultResultIdToServiceDetails : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored text; no values are carried over into the new column.
            migrationBuilder.DropColumn(
                name: "DefaultResult",
                table: "ServiceDetails");

            // Nullable so existing rows, which have no reference after the drop, stay valid.
            migrationBuilder.AddColumn<int>(
                name: "DefaultResultId",
                table: "ServiceDetails",
                type: "int",
                nullable: true);

            // Indexes the foreign key column for lookups and joins by DefaultResultId.
            migrationBuilder.CreateIndex(
                name: "IX_ServiceDetails_DefaultResultId",
                table: "ServiceDetails",
                column: "DefaultResultId");

            // Each row may then only point at an existing ServiceResults Id, or hold null.
            migrationBuilder.AddForeignKey(
                name: "FK_ServiceDetails_ServiceResults_DefaultResultId",
                table: "ServiceDetails",
                column: "DefaultResultId",
                principalTable: "ServiceResults",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint and index depend on the column, so both go before it is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_ServiceDetails_ServiceResults_DefaultResultId",
                table: "ServiceDetails");

            migrationBuilder.DropIndex(
                name: "IX_ServiceDetails_DefaultResultId",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "DefaultResultId",
                table: "ServiceDetails");

            // The column comes back null in every row; the removed links are not turned back into
            // text.
            migrationBuilder.AddColumn<string>(
                name: "DefaultResult",
                table: "ServiceDetails",
                type: "nvarchar(300)",
                maxLength: 300,
                nullable: true);
        }
    }
}
