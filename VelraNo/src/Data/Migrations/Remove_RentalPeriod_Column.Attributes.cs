#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240302061756_Remove_RentalPeriod_Column")]
    public partial class Remove_RentalPeriod_Column : Migration
    {
    }
}
