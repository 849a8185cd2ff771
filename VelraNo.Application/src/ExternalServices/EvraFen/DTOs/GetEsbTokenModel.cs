using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

/// <summary>
/// GrantType defaults to "simple", so callers need supply only Username and Password.
/// </summary>
public class GetEsbTokenModel
{
    /// <summary>
    /// درخواست دریافت توکن صدور گواهی پزشکی لرزه در حین کار
    /// </summary>
    public record Request(string Username, string Password, string GrantType = "simple");
}
