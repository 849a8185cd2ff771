/*
 * Registers a migration for ApplicationDbContext whose Up issues no operations, so applying it
 * only records it in migration history and leaves the schema unchanged.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250206070735_UpdateLenght")]
    public partial class UpdateLenght : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Entity Framework Core creates migrations through a public parameterless constructor, and
        /// this one does no setup.
        /// </summary>
        public UpdateLenght()
        {
        }
    }
}
