/*
 * Schema migration that lets a row in ServiceDetails point to another row of the same table,
 * forming a parent-child hierarchy. Up adds a nullable ParentId column, indexes it and binds it by
 * foreign key to Id. Down removes these three in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250618095340_AddParentToServiceDetail")]
    public partial class AddParentToServiceDetail : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no value and top-level entries keep ParentId null.
            migrationBuilder.AddColumn<int>(
                name: "ParentId",
                table: "ServiceDetails",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_ServiceDetails_ParentId",
                table: "ServiceDetails",
                column: "ParentId");

            // Self-referencing key: any non-null ParentId must match an existing Id in
            // ServiceDetails.
            migrationBuilder.AddForeignKey(
                name: "FK_ServiceDetails_ServiceDetails_ParentId",
                table: "ServiceDetails",
                column: "ParentId",
                principalTable: "ServiceDetails",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint goes first, because the column cannot be dropped while it still
            // references it.
            migrationBuilder.DropForeignKey(
                name: "FK_ServiceDetails_ServiceDetails_ParentId",
                table: "ServiceDetails");

            migrationBuilder.DropIndex(
                name: "IX_ServiceDetails_ParentId",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "ServiceDetails");
        }
    }
}
