#pragma warning disable 1591

namespace VelraNo.Persistence.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    public partial class UpdateReceptionReceipt : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
