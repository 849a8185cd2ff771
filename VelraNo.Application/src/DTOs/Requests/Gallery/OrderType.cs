/*
 * Gives the gallery sort direction; values start at one, so zero is left undefined.
 */
namespace VelraNo.Application.DTOs.Requests.Gallery;


public enum OrderType
{
    ASC = 1,
    DESC = 2,
}
