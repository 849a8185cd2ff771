/*
 * Holds only a nested DrugType enum whose two members are pinned to the explicit values 1 and 2.
 */
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace VelraNo.Application.ExternalServices;

public class InsuranceWebService
{
    #region Enums
    public enum DrugType
    {
        Salamat = 1,
        Tamin = 2,
    }
    #endregion
}
