using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260413045535_add-UniqUpdateCenterTarrif-CenterTariffService")]
    public partial class addUniqUpdateCenterTarrifCenterTariffService : Migration
    {
    }
}
