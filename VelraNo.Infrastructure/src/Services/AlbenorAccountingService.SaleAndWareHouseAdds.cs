/*
 * Converts the application's sale factor, warehouse, release, rotation and transfer inputs into
 * request models for the Albenor accounting client, then sends them. Each method builds a request
 * or receives one ready-made. It awaits SetAccessToken on that request, then returns the client's
 * response unchanged. Warehouse creation and rotation requests take office and clinic ids from the
 * current center, while release and transfer requests carry none.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using AutoMapper;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WarwHouses;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor.Models;

namespace VelraNo.Infrastructure.Services
{
    public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
    {
        public async Task<AccountingAddSaleFactorModel.Response> AddSaleFactorAsync(AddSaleFactorDto model)
        {
            var center = _centerService.GetCenterId();
            // Only the sale factor request is built by AutoMapper, so its AutoMapper configuration
            // decides which fields carry over. The other methods copy their fields by hand.
            var request = _mapper.Map<AccountingAddSaleFactorModel.Request>(model);
            await SetAccessToken(request);
            return await _albenorAccount.AddSaleFactorAsync(request);
        }

        /// <summary>
        /// Title, department and comment come from the input. Office and clinic come from the
        /// current center, so the caller cannot choose them.
        /// </summary>
        public async Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(CreateWareHouseDto model)
        {
            var center = _centerService.GetCenterId();
            var request = new AccountingAddWareHouseModel.Request()
            {
                Title = model.Title,
                DepartmentId = model.DepartmentId,
                OfficeId = center.OfficeId,
                ClinicId = center.ClinicId,
                Comment = model.Comment,
            };

            await SetAccessToken(request);
            return await _albenorAccount.AddWareHouseAsync(request);
        }

        /// <summary>
        /// The overload sends the caller's request as given, apart from SetAccessToken, so the
        /// caller must fill in office and clinic.
        /// </summary>
        public async Task<AccountingAddWareHouseModel.Response> AddWareHouseAsync(AccountingAddWareHouseModel.Request request)
        {
            await SetAccessToken(request);
            return await _albenorAccount.AddWareHouseAsync(request);
        }

        public async Task<AccountingAddWareHouseReleaseModel.Response> AddWareHouseReleaseAsync(AddWareHouseReleaseDto model)
        {
            var request = new AccountingAddWareHouseReleaseModel.Request()
            {
                ReleaserId = model.ReleaserId,
                AccountingObjectReceiverId = model.AccountingObjectReceiverId,
                ReceiverId = model.ReceiverId,
                WareHouseId = model.WareHouseId,
                CreateDate = model.CreateDate,
            };

            // Each input material becomes one release item with its material id and count, kept in
            // input order. An empty list sends a release with no items. A null list makes the
            // foreach throw before anything is sent.
            foreach (var item in model.Materials)
            {
                request.Materials.Add(new AccountingAddWareHouseReleaseModel.WareHouseReleaseItemDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count,
                });
            }

            // SetAccessToken runs after the request is fully built and before it reaches the
            // client, as in every method here.
            await SetAccessToken(request);
            return await _albenorAccount.AddWareHouseReleaseAsync(request);
        }

        public async Task<AccountingAddWareHouseRotationModel.Response> AddWareHouseRotationAsync(CreateWareHouseRotationDto model)
        {
            // Unlike a release, a rotation is stamped with the current center's office and clinic
            // ids.
            var center = _centerService.GetCenterId();
            var request = new AccountingAddWareHouseRotationModel.Request
            {
                WarehouseId = model.WarehouseId,
                UserId = model.UserId,
                Date = model.Date,
                Description = model.Description,
                OfficeId = center.OfficeId,
                ClinicId = center.ClinicId,
            };

            foreach (var item in model.Materials)
            {
                // Each counted material keeps its counted number and unit price, so the rotation
                // records both quantity and value per item.
                request.Materials.Add(new AccountingAddWareHouseRotationModel.CreateWareHouseRotationMaterialDto
                {
                    MaterialId = item.MaterialId,
                    CountedNumber = item.CountedNumber,
                    UnitPrice = item.UnitPrice,
                });
            }

            await SetAccessToken(request);
            return await _albenorAccount.AddWareHouseRotationAsync(request);
        }

        public async Task<AccountingAddWareHouseTransferModel.Response> AddWareHouseTransferAsync(AddWarehouseTransferDto model)
        {
            var request = new AccountingAddWareHouseTransferModel.Request()
            {
                SourceWareHouseId = model.SourceWareHouseId,
                DestinationWareHouseId = model.DestinationWareHouseId,
                TransfereeUserId = model.TransfereeUserId.ToString(),
                DeliveryUserId = model.DeliveryUserId.ToString(),
                TransferDate = model.TransferDate
            };

            // Source and destination warehouses are passed through as given, including when they
            // are the same warehouse.
            foreach (var item in model.Materials)
            {
                request.Materials.Add(new AccountingAddWareHouseTransferModel.WarehouseTransferMaterialDto
                {
                    MaterialId = item.MaterialId,
                    Count = item.Count
                });
            }

            // This request goes out without office or clinic.
            await SetAccessToken(request);
            return await _albenorAccount.AddWareHouseTransferAsync(request);
        }

        /// <summary>
        /// The request goes unchanged to the client's BrowseAccountAsync, with only the access
        /// token set beforehand.
        /// </summary>
        public async Task<AccountingBrowseAccountReportModel.Response> BrowseSubsidiaryAsync(AccountingBrowseAccountReportModel.Request request)
        {
            await SetAccessToken(request);
            return await _albenorAccount.BrowseAccountAsync(request);
        }
    }
}
