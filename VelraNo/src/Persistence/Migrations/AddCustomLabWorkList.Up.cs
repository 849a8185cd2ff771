/*
 * Adds, when the migration is applied, a join table pairing rows of CustomLabWorkLists with rows
 * of ServiceDetails, so each work list can hold many service details and each detail can sit in
 * many lists.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddCustomLabWorkList : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "CustomLabWorkListServiceDetail",
                columns: table => new
                {
                    CustomLabWorkListsId = table.Column<int>(type: "int", nullable: false),
                    ServiceDetailsId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets a given list and detail be paired at most once;
                    // inserting the same pair twice fails.
                    table.PrimaryKey("PK_CustomLabWorkListServiceDetail", x => new { x.CustomLabWorkListsId, x.ServiceDetailsId });
                    // Deleting a work list removes its pairing rows, so no row points at a missing
                    // list.
                    table.ForeignKey(
                        name: "FK_CustomLabWorkListServiceDetail_CustomLabWorkLists_CustomLabWorkListsId",
                        column: x => x.CustomLabWorkListsId,
                        principalTable: "CustomLabWorkLists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Likewise, deleting a service detail removes its pairings but leaves the
                    // lists themselves untouched.
                    table.ForeignKey(
                        name: "FK_CustomLabWorkListServiceDetail_ServiceDetails_ServiceDetailsId",
                        column: x => x.ServiceDetailsId,
                        principalTable: "ServiceDetails",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
