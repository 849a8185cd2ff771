/*
 * An EF Core migration that reshapes the Reagents table. Up renames two columns, adds a required
 * integer CustomId and an optional UserId tied to Users.Id through an indexed foreign key. Down
 * undoes these steps in reverse order, so the constraint is removed before the column it depends
 * on.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260704105511_140504131425ManageRegents")]
    public partial class _140504131425ManageRegents : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming rather than dropping and re-adding keeps the values already stored in these
            // columns.
            migrationBuilder.RenameColumn(
                name: "Phone",
                table: "Reagents",
                newName: "PhoneNumber");

            migrationBuilder.RenameColumn(
                name: "MedicalSystemCode",
                table: "Reagents",
                newName: "NationalCode");

            // The column is non-nullable, so rows that already exist are filled with the default
            // 0.
            migrationBuilder.AddColumn<int>(
                name: "CustomId",
                table: "Reagents",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable so that existing rows, and later rows, can remain without a linked user.
            migrationBuilder.AddColumn<int>(
                name: "UserId",
                table: "Reagents",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Reagents_UserId",
                table: "Reagents",
                column: "UserId");

            migrationBuilder.AddForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint references UserId, so it is dropped before the index and the column.
            migrationBuilder.DropForeignKey(
                name: "FK_Reagents_Users_UserId",
                table: "Reagents");

            migrationBuilder.DropIndex(
                name: "IX_Reagents_UserId",
                table: "Reagents");

            // Dropping discards stored values, so after Down and then Up again every row's
            // CustomId is 0 and UserId is null.
            migrationBuilder.DropColumn(
                name: "CustomId",
                table: "Reagents");

            migrationBuilder.DropColumn(
                name: "UserId",
                table: "Reagents");

            migrationBuilder.RenameColumn(
                name: "PhoneNumber",
                table: "Reagents",
                newName: "Phone");

            migrationBuilder.RenameColumn(
                name: "NationalCode",
                table: "Reagents",
                newName: "MedicalSystemCode");
        }
    }
}
