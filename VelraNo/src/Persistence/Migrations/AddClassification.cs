/*
 * Defines an Entity Framework Core migration whose Up step records no schema operations.
 */
namespace VelraNo.Persistence.Migrations;

using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;

public partial class AddClassification : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
    }

    /// <summary>
    /// Takes no arguments and does nothing beyond the base Migration constructor.
    /// </summary>
    public AddClassification()
    {
    }
}
