/*
 * Registers an Entity Framework Core migration for ApplicationDbContext whose Up step issues no
 * schema operations, so applying it only records the migration as applied.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250121063443_AddReceptionDate")]
    public partial class AddReceptionDate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Parameterless constructor that does no setup of its own.
        /// </summary>
        public AddReceptionDate()
        {
        }
    }
}
