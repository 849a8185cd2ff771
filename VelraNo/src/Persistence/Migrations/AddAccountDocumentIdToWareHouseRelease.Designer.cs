using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241202063929_AddAccountDocumentIdToWareHouseRelease")]
    public partial class AddAccountDocumentIdToWareHouseRelease
    {
    }
}
