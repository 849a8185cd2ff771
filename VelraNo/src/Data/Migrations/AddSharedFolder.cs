/*
 * Declares an Entity Framework Core migration for ApplicationDbContext whose Up step issues no
 * schema operations, so applying it only adds its identifier to the migrations history.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1511 // Use ArgumentNullException throw helper
namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240901151413_AddSharedFolder")]

    public partial class AddSharedFolder : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Empty parameterless constructor, which EF Core uses to create the migration when
        /// applying it.
        /// </summary>
        public AddSharedFolder()
        {
        }
    }
}
