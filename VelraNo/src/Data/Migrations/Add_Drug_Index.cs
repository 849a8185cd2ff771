/*
 * An Entity Framework Core migration that adds three single-column indexes to the Drugs table in
 * Up and drops them again in Down. The three indexes do not depend on one another, so their order
 * does not matter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240508064241_Add_Drug_Index")]
    /// <inheritdoc />
    public partial class Add_Drug_Index : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because unique is not set, each index is non-unique, so rows may still share the
            // same Comment, ERX or GenericCode value.
            migrationBuilder.CreateIndex(
                name: "IX_Comment",
                table: "Drugs",
                column: "Comment");

            migrationBuilder.CreateIndex(
                name: "IX_ERX",
                table: "Drugs",
                column: "ERX");

            migrationBuilder.CreateIndex(
                name: "IX_GenericCode",
                table: "Drugs",
                column: "GenericCode");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each index is dropped by its name, so these names must match the ones created in Up
            // for the rollback to find them.
            migrationBuilder.DropIndex(
                name: "IX_Comment",
                table: "Drugs");

            migrationBuilder.DropIndex(
                name: "IX_ERX",
                table: "Drugs");

            migrationBuilder.DropIndex(
                name: "IX_GenericCode",
                table: "Drugs");
        }
    }
}
