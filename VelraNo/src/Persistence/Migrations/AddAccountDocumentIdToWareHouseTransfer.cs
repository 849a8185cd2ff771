/*
 * An Entity Framework Core migration that adds a nullable integer AccountDocumentId column to the
 * WarehouseTransfers table and removes it on rollback.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241216064714_AddAccountDocumentIdToWareHouseTransfer")]
    public partial class AddAccountDocumentIdToWareHouseTransfer : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no default, so existing transfer rows stay valid and
            // hold null.
            migrationBuilder.AddColumn<int>(
                name: "AccountDocumentId",
                table: "WarehouseTransfers",
                type: "int",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any AccountDocumentId values stored since Up ran are lost when the column is
            // dropped.
            migrationBuilder.DropColumn(
                name: "AccountDocumentId",
                table: "WarehouseTransfers");
        }
    }
}
