#pragma warning disable
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddCreatedByIxlaLixToReserveTime : Migration
    {
    }
}
