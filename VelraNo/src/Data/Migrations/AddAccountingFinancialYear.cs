/*
 * Defines an Entity Framework Core migration whose Up step issues no schema operations when
 * applied.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations;

public partial class AddAccountingFinancialYear : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <summary>
    /// The parameterless constructor adds no setup beyond the base Migration.
    /// </summary>
    public AddAccountingFinancialYear()
    {
    }
}
