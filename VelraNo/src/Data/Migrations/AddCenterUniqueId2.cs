/*
 * Declares an EF Core migration for ApplicationDbContext whose Up method makes no schema changes,
 * so applying it only records its migration id as applied.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240714102932_AddCenterUniqueId2")]
    public partial class AddCenterUniqueId2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Empty parameterless constructor, which EF Core needs in order to create the migration by
        /// reflection.
        /// </summary>
        public AddCenterUniqueId2()
        {
        }
    }
}
