using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddRentalDeviceInfoToReception : Migration
    {
    }
}
