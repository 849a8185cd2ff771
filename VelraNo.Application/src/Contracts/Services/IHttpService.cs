/*
 * RestSharp-based HTTP contract that returns a RestResponse for GET, POST, PUT, DELETE, and for
 * form-based PUT and POST; headers are optional on every call. GET takes an optional
 * NameValueCollection of query values. POST accepts either a raw string body or a generic
 * class-constrained model. The form calls pair IFormFile files with string data by key.
 */
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using RestSharp;

namespace VelraNo.Application.Contracts.Services;

public interface IHttpService
{
    Task<RestResponse> GetAsync(
        string url,
        NameValueCollection query = null,
        Dictionary<string, string> headers = null);

    Task<RestResponse> PostAsync(
        string url,
        string model,
        Dictionary<string, string> headers = null);

    Task<RestResponse> PostAsync<T>(
        string url,
        T model,
        Dictionary<string, string> headers = null) where T : class;

    Task<RestResponse> PutAsync(
        string url,
        object model,
        Dictionary<string, string> headers = null);

    Task<RestResponse> DeleteAsync(
        string url,
        Dictionary<string, string> headers = null);


    Task<RestResponse> PutFormAsync(
        string url,
        Dictionary<string, IFormFile> files,
        Dictionary<string, string> data,
        Dictionary<string, string> headers = null);


    Task<RestResponse> PostFormAsync(
        string url,
        Dictionary<string, IFormFile> files,
        Dictionary<string, string> data,
        Dictionary<string, string> headers = null);
}
