#pragma warning disable IDE0302 // Simplify collection initialization
#pragma warning disable CA1861 // Avoid constant arrays as arguments
#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240714102528_AddCenterUniqueId")]
    public partial class AddCenterUniqueId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }
    }
}
