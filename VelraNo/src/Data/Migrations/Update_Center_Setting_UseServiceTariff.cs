using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class Update_Center_Setting_UseServiceTariff : Migration
    {
    }
}
