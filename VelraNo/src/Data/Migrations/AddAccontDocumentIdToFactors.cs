/*
 * Adds a nullable integer AccountDocumentId column to the SaleFactors and PurchaseFactors tables,
 * and removes both columns on rollback. Up and Down mirror each other table for table, so applying
 * and then reverting the migration leaves the schema as it was. Entity Framework Core runs Up when
 * the migration is applied and Down when it is reverted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240817073329_AddAccontDocumentIdToFactors")]
    public partial class AddAccontDocumentIdToFactors : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Making the column nullable lets existing rows take null, so no default value is
            // needed.
            migrationBuilder.AddColumn<int>(
                name: "AccountDocumentId",
                table: "SaleFactors",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "AccountDocumentId",
                table: "PurchaseFactors",
                type: "int",
                nullable: true);
        }

        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Dropping the columns discards any values stored in them, and a later Up brings them
            // back empty.
            migrationBuilder.DropColumn(
                name: "AccountDocumentId",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "AccountDocumentId",
                table: "PurchaseFactors");
        }
    }
}
