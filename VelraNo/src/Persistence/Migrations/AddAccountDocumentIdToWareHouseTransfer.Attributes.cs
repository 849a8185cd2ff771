using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241216064714_AddAccountDocumentIdToWareHouseTransfer")]
    public partial class AddAccountDocumentIdToWareHouseTransfer : Migration
    {
    }
}
