/*
 * Adds and removes a foreign key from ServiceDetails.UnitId to ServiceDetailUnits.Id, backed by an
 * index on UnitId. Up creates the index and then the key, and Down drops them in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250520194852_AddUnitConstraint")]
    public partial class AddUnitConstraint : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateIndex(
                name: "IX_ServiceDetails_UnitId",
                table: "ServiceDetails",
                column: "UnitId");

            // Existing UnitId values must match an Id in ServiceDetailUnits or adding the key
            // fails. NoAction blocks deleting a unit that is still referenced instead of cascading
            // the delete.
            migrationBuilder.AddForeignKey(
                name: "FK_ServiceDetails_ServiceDetailUnits_UnitId",
                table: "ServiceDetails",
                column: "UnitId",
                principalTable: "ServiceDetailUnits",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key goes first because it was added last in Up.
            migrationBuilder.DropForeignKey(
                name: "FK_ServiceDetails_ServiceDetailUnits_UnitId",
                table: "ServiceDetails");

            // The index is dropped after the key that used it.
            migrationBuilder.DropIndex(
                name: "IX_ServiceDetails_UnitId",
                table: "ServiceDetails");
        }
    }
}
