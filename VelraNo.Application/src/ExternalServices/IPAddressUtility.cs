/*
 * GetIP takes no input and returns the same fixed address string on every call.
 */
using Microsoft.AspNetCore.Http;

namespace VelraNo.Application.ExternalServices;

public class IPAddressUtility
{
    public static string GetIP()
    {
		return "192.168.1.1";
	}
}
