/*
 * Renames the "Unlimited" column of SupplementaryInsuranceContracts to "UnlimitedPayment" when
 * applied, and back when reverted. The attributes bind it to ApplicationDbContext and give its
 * migration identifier.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240828112118_UpdateUnlimitedToSupplementInsuranceConstracts")]
    public partial class UpdateUnlimitedToSupplementInsuranceConstracts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming in place keeps each row's stored value, where dropping and adding a column
            // would lose it.
            migrationBuilder.RenameColumn(
                name: "Unlimited",
                table: "SupplementaryInsuranceContracts",
                newName: "UnlimitedPayment");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Undoes exactly the rename in Up, so a rollback restores the earlier column name.
            migrationBuilder.RenameColumn(
                name: "UnlimitedPayment",
                table: "SupplementaryInsuranceContracts",
                newName: "Unlimited");
        }
    }
}
