/*
 * Adds a nullable ParentId column to Diseases, with an index and a foreign key back to
 * Diseases.Id, so one disease row can point to another as its parent. Down undoes these steps in
 * reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;
#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240626080112_Add_Parent_Disease")]
    public partial class Add_Parent_Disease : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows stay valid with no parent.
            migrationBuilder.AddColumn<int>(
                name: "ParentId",
                table: "Diseases",
                type: "int",
                nullable: true);

            // Indexes ParentId for lookups of a disease's children.
            migrationBuilder.CreateIndex(
                name: "IX_Diseases_ParentId",
                table: "Diseases",
                column: "ParentId");

            // Self-reference: the principal table is Diseases itself.
            migrationBuilder.AddForeignKey(
                name: "FK_Diseases_Diseases_ParentId",
                table: "Diseases",
                column: "ParentId",
                principalTable: "Diseases",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Steps run in reverse of Up, so the key is dropped before the index and column it
            // uses.
            migrationBuilder.DropForeignKey(
                name: "FK_Diseases_Diseases_ParentId",
                table: "Diseases");

            migrationBuilder.DropIndex(
                name: "IX_Diseases_ParentId",
                table: "Diseases");

            // Dropping the column discards every stored parent link.
            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "Diseases");
        }
    }
}
