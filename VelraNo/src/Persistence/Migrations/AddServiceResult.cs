/*
 * Defines an Entity Framework Core migration tied to ApplicationDbContext whose Up and Down make
 * no schema changes, so applying it only records its entry in the migrations history.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250602044924_AddServiceResult")]
    public partial class AddServiceResult : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <summary>
        /// Down undoes Up, which changes nothing, so rolling back has nothing to reverse.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
