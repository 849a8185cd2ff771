using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Domain.Consts;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251223113720_Add-CenterNationalCode-CenterSetting")]
    public partial class AddCenterNationalCodeCenterSetting : Migration
    {

    }
}
