/*
 * Adds an optional link from each reception payment to the user who created it: a nullable
 * CreatorId column, an index on it and a foreign key to Users.Id. Down removes the three in
 * reverse order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241117090023_AddPaymentCreator")]
    public partial class AddPaymentCreator : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing payment rows get null and need no default value.
            migrationBuilder.AddColumn<int>(
                name: "CreatorId",
                table: "ReceptionPayments",
                type: "int",
                nullable: true);

            // Speeds up lookups and joins of payments by creator.
            migrationBuilder.CreateIndex(
                name: "IX_ReceptionPayments_CreatorId",
                table: "ReceptionPayments",
                column: "CreatorId");

            // With NoAction, the database refuses to delete a user who is still referenced by any
            // payment, instead of cascading or setting null.
            migrationBuilder.AddForeignKey(
                name: "FK_ReceptionPayments_Users_CreatorId",
                table: "ReceptionPayments",
                column: "CreatorId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint depends on the column, so it is dropped before the index and column.
            migrationBuilder.DropForeignKey(
                name: "FK_ReceptionPayments_Users_CreatorId",
                table: "ReceptionPayments");

            migrationBuilder.DropIndex(
                name: "IX_ReceptionPayments_CreatorId",
                table: "ReceptionPayments");

            // Any creator values already stored are lost.
            migrationBuilder.DropColumn(
                name: "CreatorId",
                table: "ReceptionPayments");
        }
    }
}
