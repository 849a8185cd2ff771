/*
 * Creates a join table that links CustomLabWorkLists rows to ServiceDetails rows by their Id, so a
 * work list can hold many service details and a detail can belong to many work lists.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class UpdateWorkList : Migration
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
                    // The composite key lets each pair appear only once: pair (3, 7) can be
                    // inserted a single time, while list 3 can still link to detail 8.
                    table.PrimaryKey("PK_CustomLabWorkListServiceDetail", x => new { x.CustomLabWorkListsId, x.ServiceDetailsId });
                    // Deleting a work list removes its link rows but keeps the service details
                    // themselves.
                    table.ForeignKey(
                        name: "FK_CustomLabWorkListServiceDetail_CustomLabWorkLists_CustomLabWorkListsId",
                        column: x => x.CustomLabWorkListsId,
                        principalTable: "CustomLabWorkLists",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a service detail likewise removes only its links, so no link row
                    // points at a missing parent.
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
