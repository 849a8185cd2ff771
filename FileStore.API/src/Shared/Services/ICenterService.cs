/*
 * Contract for getting the current CenterInfo without any input.
 */
using FileStore.API.Shared.Models;

namespace FileStore.API.Shared.Services;

public interface ICenterService
{
    CenterInfo GetCenterInfo();
}
