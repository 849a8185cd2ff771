/*
 * Adds the TaxProducts table to the ApplicationDbContext schema and reverses it. Up creates the
 * table with a bigint key, a decimal Taxable amount and text columns, then adds five single-column
 * and two two-column indexes. Down drops the table, and its indexes go with it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260208065336_AddTaxProducts")]
    public partial class AddTaxProducts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Taxable uses decimal(18,4), which keeps four fraction digits, so 12.34567 is stored
            // as 12.3457. The date-like columns are text, so their indexes sort them as strings:
            // "10/01" comes before "9/01".
            migrationBuilder.CreateTable(
                name: "TaxProducts",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false),
                    Type = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    Taxable = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Title = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    TradeCode = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    SessionNo = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    QuoteNo = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    ExpirationDate = table.Column<string>(type: "nvarchar(500)", nullable: true),
                    RunDate = table.Column<string>(type: "nvarchar(100)", nullable: true),
                    CreateDate = table.Column<string>(type: "nvarchar(500)", nullable: true)
                },
                constraints: table =>
                {
                    // Id has no identity annotation, so the database does not generate it and each
                    // inserted row must supply its own unique Id.
                    table.PrimaryKey("PK_TaxProducts", x => x.Id);
                });

            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_Type",
                table: "TaxProducts",
                column: "Type");

            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_Taxable",
                table: "TaxProducts",
                column: "Taxable");

            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_RunDate",
                table: "TaxProducts",
                column: "RunDate");

            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_ExpirationDate",
                table: "TaxProducts",
                column: "ExpirationDate");

            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_CreateDate",
                table: "TaxProducts",
                column: "CreateDate");

            // Column order matters here: this index serves lookups on Type alone or on Type with
            // Taxable, but not on Taxable alone.
            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_Type_Taxable",
                table: "TaxProducts",
                columns: new[] { "Type", "Taxable" });

            // RunDate leads, so range scans by RunDate can also narrow by ExpirationDate within
            // this index.
            migrationBuilder.CreateIndex(
                name: "IX_TaxProducts_RunDate_ExpirationDate",
                table: "TaxProducts",
                columns: new[] { "RunDate", "ExpirationDate" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key and all seven indexes, and deletes
            // every stored row.
            migrationBuilder.DropTable(
                name: "TaxProducts");
        }
    }
}
