/*
 * EF Core migration that adds a required bigint RoundingOffset column to CenterServiceDetails in
 * Up and removes it in Down, so the two steps undo each other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250205071817_AddRoundingOffset")]
    public partial class AddRoundingOffset : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the default of 0 is what existing rows receive when
            // the column is added.
            migrationBuilder.AddColumn<long>(
                name: "RoundingOffset",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored offset; running Up again brings each row
            // back at 0, not at its old value.
            migrationBuilder.DropColumn(
                name: "RoundingOffset",
                table: "CenterServiceDetails");
        }
    }
}
