/*
 * Changes the DitasCompositionId column of the Receptions table between a required bigint and an
 * optional nvarchar(1000) text column; Up applies the change and Down reverses it.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251014114942_UpdateDitasInfo")]
    public partial class UpdateDitasInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing numeric ids are converted to text, and the column becomes nullable so
            // receptions can be stored without a composition id.
            migrationBuilder.AlterColumn<string>(
                name: "DitasCompositionId",
                table: "Receptions",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true,
                oldClrType: typeof(long),
                oldType: "bigint",
                oldMaxLength: 1000,
                oldNullable: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores a non-null bigint column; defaultValue 0 supplies the value the column
            // needs now that it disallows null.
            migrationBuilder.AlterColumn<long>(
                name: "DitasCompositionId",
                table: "Receptions",
                type: "bigint",
                maxLength: 1000,
                nullable: false,
                defaultValue: 0L,
                oldClrType: typeof(string),
                oldType: "nvarchar(1000)",
                oldMaxLength: 1000,
                oldNullable: true);
        }
    }
}
